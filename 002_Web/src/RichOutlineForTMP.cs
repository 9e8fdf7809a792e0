/*
 * In play mode, swaps the text's material for one loaded by the font's name plus " Outline".
 * Update_ writes the inspector's outline and underlay values into it, and runs again on every
 * inspector edit. When the object is destroyed, the loaded material is restored and the edited one
 * destroyed. Outside play mode no material is loaded, so the values are not applied.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// TMPのアウトライン・アンダーレイ描画するクラス
/// </summary>
[ExecuteInEditMode, RequireComponent(typeof(TextMeshProUGUI))]
public class RichOutlineForTMP : MonoBehaviour {
	[SerializeField, UnityEngine.Serialization.FormerlySerializedAs("color_")]
	public UnityEngine.Color outLineColor_ = Color.white;
	[SerializeField]
	public UnderlayType underlayType_ = UnderlayType.Normal;
	public enum UnderlayType
	{
		/// <summary>
		/// None disables both underlay keywords; Normal and Inner each enable only their own
		/// keyword.
		/// </summary>
		None = 0,
		Normal,
		Inner,	// 文字の内向きに影を表示する
	}
	[SerializeField]
	public Color underlayColor_ = new Color(0.12f, 0.12f, 0.12f);
	[Range(0, 1f)]
	public float width_;
	[Range(-1f, 1f)]
	public float underlayOffsetX_;
	[Range(-1f, 1f)]
	public float underlayOffsetY_;
	[Range(-1f, 1f)]
	public float dilate_ = 0.7f;
	[Range(0f, 1f)]
	public float softness_;

	TextMeshProUGUI target_;
	Material origin_;
	Material material_;

	/// <summary>
	/// 開始関数
	/// </summary>
	private void Start () {
		target_ = GetComponent<TextMeshProUGUI>();

		Material mat = null;
		if (Application.isPlaying)
		{
			// アウトライン適用済みのマテリアルを。
			mat = ResourceLoader.Load<Material>(string.Format("Fonts/{0} Outline", target_.font.name), ResourceLoader.DataFolder.Root);
		}

		// If loading fails, material_ stays null and both Update_ and OnDestroy do nothing.
		if (mat != null)
		{
			origin_ = mat;
			target_.fontMaterial = mat;

			// Graphicのレイキャスト用に、元になったマテリアルを充てておく必要がある。
			target_.material = mat;

			material_ = target_.fontMaterial;

			Update_();
		}
	}

	private void OnDestroy()
	{
		if (material_!=null)
		{
			// origin_ is put back before destroying, so the text never points at a destroyed
			// material.
			target_.fontMaterial = origin_;
			DestroyImmediate(material_);
			material_ = null;
		}
	}
	
	/// <summary>
	/// マテリアルのパラメータを更新
	/// </summary>
	public void Update_()
	{
		if (material_!=null)
		{
			material_.EnableKeyword("OUTLINE_ON");
			material_.SetFloat(ShaderUtilities.ID_OutlineWidth, width_);
			material_.SetColor(ShaderUtilities.ID_OutlineColor, outLineColor_);

			if (underlayType_ == UnderlayType.Normal) material_.EnableKeyword("UNDERLAY_ON"); else material_.DisableKeyword("UNDERLAY_ON");
			if (underlayType_ == UnderlayType.Inner) material_.EnableKeyword("UNDERLAY_INNER"); else material_.DisableKeyword("UNDERLAY_INNER");
			material_.SetColor(ShaderUtilities.ID_UnderlayColor, underlayColor_);
			material_.SetFloat(ShaderUtilities.ID_UnderlayOffsetX, underlayOffsetX_);
			material_.SetFloat(ShaderUtilities.ID_UnderlayOffsetY, underlayOffsetY_);
			material_.SetFloat(ShaderUtilities.ID_UnderlayDilate, dilate_);
			material_.SetFloat(ShaderUtilities.ID_UnderlaySoftness, softness_);

			// Recomputes TMP's shader scale ratios so the new widths and offsets take effect.
			ShaderUtilities.UpdateShaderRatios(material_);
        }
	}

	//パラメータを更新し再描画
	private void OnValidate()
	{
		// target_ is set only in Start, so edits made before Start are not pushed.
		if (target_ != null)
		{
			Update_();
		}
	}
}
