/*
 * Fires the ExButton's OnLongPress when a non-interactable button is held down. OnPointerDown
 * starts timing only while the button is not interactable, Update adds unscaled time while it is
 * held, and OnPointerUp cancels. The timer uses unscaledDeltaTime, so it ignores Time.timeScale.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// ボタンが無効化状態の時でもイベントを取得する
/// </summary>
public class MenuDisableLongTap : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	/// <summary>
	/// ボタンコンポーネント
	/// </summary>
	private ExButton btn_;

	/// <summary>
	/// 秒数計測
	/// </summary>
	private float sec_;

	/// <summary>
	/// 稼働中フラグ
	/// </summary>
	private bool isOn_;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MenuDisableLongTap()
	{
	}

	void Start()
	{
		btn_ = GetComponent<ExButton>();
		isOn_ = false;
		sec_ = 0.0f;
	}

	void Update()
	{
		if (btn_ == null) { return; }
		// If the button becomes interactable mid-press, timing pauses without being reset.
		if (btn_.interactable) { return; }
		if (isOn_ == false) { return; }

		sec_ += Time.unscaledDeltaTime;
		// The flag is cleared here, so one press fires at most once however long it is held.
		if (sec_ > btn_.LongPressSecond)
		{
			isOn_ = false;
			sec_ = 0.0f;
			btn_.OnLongPress.Invoke();
		}
	}

	/// <summary>
	/// ボタンが押された時の呼び出しメソッド
	/// </summary>
	public void OnPointerDown(PointerEventData eventData)
	{
		if (btn_ == null) { return; }
		if (btn_.interactable) { return; }

		if (isOn_) { return; }

		isOn_ = true;
		sec_ = 0.0f;
	}

	/// <summary>
	/// ボタンが離された時の呼び出しメソッド
	/// </summary>
	public void OnPointerUp(PointerEventData eventData)
	{
		isOn_ = false;
		sec_ = 0.0f;
	}
}
