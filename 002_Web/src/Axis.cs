/*
 * Draws an object's local axes as three line segments. Awake finds the LineRenderer children named
 * X, Y and Z. Each Update points them along the rotated right, up and forward directions at
 * length_ and width_. Create instantiates the prefab and returns its Axis.
 */
using UnityEngine;

public class Axis : MonoBehaviour
{
	#region メンバ

	private LineRenderer xaxis_;
	private LineRenderer yaxis_;
	private LineRenderer zaxis_;

	// 軸の太さ
	[SerializeField]
	public float width_ = 0.1f;

	// 軸の長さ
	[SerializeField]
	public float length_ = 10f;

	#endregion メンバ

	/// <summary>
	/// Requires child objects named X, Y and Z, each with a LineRenderer.
	/// </summary>
	private void Awake()
	{
		xaxis_ = transform.Find("X").GetComponent<LineRenderer>();
		yaxis_ = transform.Find("Y").GetComponent<LineRenderer>();
		zaxis_ = transform.Find("Z").GetComponent<LineRenderer>();
	}

	private void Update()
	{
		xaxis_.SetPositions(new Vector3[2] { Vector3.zero, transform.rotation * Vector3.right * length_ });
		xaxis_.endWidth = xaxis_.startWidth = width_;

		yaxis_.SetPositions(new Vector3[2] { Vector3.zero, transform.rotation * Vector3.up * length_ });
		yaxis_.endWidth = yaxis_.startWidth = width_;

		zaxis_.SetPositions(new Vector3[2] { Vector3.zero, transform.rotation * Vector3.forward * length_ });
		zaxis_.endWidth = zaxis_.startWidth = width_;
	}

	/// <summary>
	/// 生成
	/// </summary>
	public static Axis Create()
	{
		Axis axis = null;

		// プレハブからインスタンスを生成
		var prefab = ResourceLoader.Load<GameObject>("UI/Axis/Axis");
		axis = Instantiate(prefab).GetComponent<Axis>();

		return axis;
	}
}
