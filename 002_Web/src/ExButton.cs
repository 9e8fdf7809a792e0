/*
 * Extends the standard button with a selectable click sound, a long-press event, and a repeat
 * event that speeds up while the button is held. The pointer callbacks set IsOn and IsEnter and
 * reset the hold timer. While both flags are set, Update adds unscaled time, fires the long press
 * once LongPressSecond has passed, and then fires repeats at RepeatSecond or FastRepeatSecond
 * intervals. Long-press and repeat handling stay off until their event properties are first read.
 * A click within 0.2 seconds of the last accepted one is dropped.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// 独自Button.
/// ボタンSE設定対応と長押し対応。
/// </summary>
public class ExButton : Button {
	//! 通常リピート間隔秒（たぶんSE区切りがいいように設定していると思われるので変更非推奨）.
	const float DefaultRepeatSecond = 0.25f;
	//! 連打リピート間隔秒（たぶんSE区切りがいいように設定していると思われるので変更非推奨）.
	const float DefaultFastRepeatSecond = 0.1f;
	//! LongPress、Repeat入力受付のインターバル時間.
	const float DefaultLongPressSecond = 0.5f;
	// 連打リロード速度に移行する時間.
	const float DefaultSwitchFastRepeatSecond = 3f;
	// リピート入力速度.
	const float ReloadSecond = 0.2f;


	bool isUseLongPressEvent_;
	bool isUseRepeatEvent_;
  float pressSecond_;
	float repeatSecond_;
  UnityEvent onLongPress_ = new UnityEvent();
  UnityEvent onLongPressUp_ = new UnityEvent();
  UnityEvent onRepeat_ = new UnityEvent();
  /// <summary>
  /// Null means no sound; SetButtonSE maps each SEType onto this value, and the default is Ok.
  /// </summary>
  Se? buttonSe_ = Se.SOk;

  DateTime clickTime_ = DateTime.Now;

  public float  LongPressSecond { get; set; }
	public float  RepeatSecond { get; set; }
	public float  FastRepeatSecond { get; set; }
	public float  SwitchFastRepeatSecond { get; set; }

	/// <summary>
	// 長押し関係のイベントを設定する場合はこのプロパティにアクセスして設定する。
	/// </summary>
	public UnityEvent OnLongPress {
		// Merely reading this property turns long-press handling on. OnLongPressUp does not, and
		// it fires whenever a long press ends.
		get {
			isUseLongPressEvent_ = true;
			return onLongPress_;
		}
	}

	/// <summary>
	// 長押し関係のイベントを設定する場合はこのプロパティにアクセスして設定する。
	/// </summary>
	public UnityEvent OnLongPressUp {
		get {
			return onLongPressUp_;
		}
	}

	/// <summary>
	// リピート関係のイベントを設定する場合はこのプロパティにアクセスして設定する。
	/// </summary>
	public UnityEvent OnRepeat {
		get {
			isUseRepeatEvent_ = true;
			return onRepeat_;
		}
	}

  /// <summary>
  /// 押下中フラグ取得.
  /// </summary>
  public bool IsOn { get; private set; }

  /// <summary>
  // 長押し中か。
  /// </summary>
	public bool IsLongPress { get; private set; }

  /// <summary>
  // ポインターが乗ってるか。
  /// </summary>
	public bool IsEnter { get; private set; }
  
  // ボタンクリック時のSE.
  public Se? ButtonSE { get { return buttonSe_; } private set{ buttonSe_ = value; } }

  public bool IsDisabledPlaySE { get; set; }

  public enum SEType {
		None,
		Ok,
		Cancel,
		Click
	}


  /// <summary>
  /// The timing properties stay zero until Start assigns the defaults, so values set on them before
  /// Start are overwritten.
  /// </summary>
  protected override void Start() {
		base.Start();

		LongPressSecond = DefaultLongPressSecond;
		RepeatSecond = DefaultRepeatSecond;
		FastRepeatSecond = DefaultFastRepeatSecond;
		SwitchFastRepeatSecond = DefaultSwitchFastRepeatSecond;

		IsLongPress = false;
    IsDisabledPlaySE = false;
	}

	public override void OnPointerDown(PointerEventData eventData) {
		base.OnPointerDown(eventData);

		if (interactable) {
			IsOn = true;

			IsLongPress = false;
			pressSecond_ = 0;

			// With repeat enabled, a press fires one repeat at once and goes back to the normal
			// interval, dropping any fast rate left from the last hold.
			repeatSecond_ = RepeatSecond;
			InvokeRepeat();
		}
	}

	public override void OnPointerUp(PointerEventData eventData) {
		base.OnPointerUp(eventData);

    if (IsLongPress) {
			OnLongPressUp.Invoke();
		}

		// If the pointer is still over the button, IsLongPress is left for OnPointerClick to
		// clear.
		if (!IsEnter) {
			IsLongPress = false;
		}

		IsOn = false;
	}

	public override void OnPointerEnter(PointerEventData eventData) {
		base.OnPointerEnter(eventData);

		IsEnter = true;
		// Entering or leaving resets the hold timer, so a long press needs one unbroken stay over
		// the button.
		pressSecond_ = 0;
	}

	public override void OnPointerExit(PointerEventData eventData) {
		base.OnPointerExit(eventData);

		IsEnter = false;
		pressSecond_ = 0;
	}

	public override void OnPointerClick(PointerEventData eventData) {
    // 0.2秒以内の連続クリック防止.
    if ((DateTime.Now - clickTime_).TotalSeconds <= ReloadSecond) {
      return;
    }

    // With repeat enabled, InvokeRepeat already played the sound on press, so the click adds none.
    if (!isUseRepeatEvent_) {
			PlayButtonSe();
		}

		base.OnPointerClick(eventData);

    IsLongPress = false;
		pressSecond_ = 0;
    clickTime_ = DateTime.Now;
	}

	public void SetButtonSE(SEType type) {
		switch (type) {
		case SEType.None:
			ButtonSE = null;
			break;
		case SEType.Ok:
			ButtonSE = Se.SOk;
			break;
		case SEType.Cancel:
			ButtonSE = Se.SCancel;
			break;
		case SEType.Click:
			ButtonSE = Se.SClick;
			break;
		}
	}

	void Update() {
		if (!interactable) {
			return;
		}

		// 長押し判定.
		if (IsOn && IsEnter) {
			float oldSecond =pressSecond_;
			pressSecond_ += Time.unscaledDeltaTime;

			if (!IsLongPress) {
				if (pressSecond_ > LongPressSecond) {
					InvokeLongPress();
					InvokeRepeat();

					IsLongPress = true;
				}
			} else {
				if (isUseRepeatEvent_) {
					// 一定秒数経過後から連射判定.
					if (pressSecond_ > DefaultSwitchFastRepeatSecond) {
						repeatSecond_ = FastRepeatSecond;
					}

					// A repeat fires when the time held past LongPressSecond crosses a multiple of
					// the interval. With 0.5 and 0.25, going from 0.74 to 0.76 gives remainders
					// 0.24 and 0.01, so one repeat fires.
					if ((oldSecond - LongPressSecond) % repeatSecond_
						> (pressSecond_ - LongPressSecond) % repeatSecond_) {
						InvokeRepeat();
					}
				}
			}
		}
	}

	void InvokeLongPress() {
		if (isUseLongPressEvent_) {
			PlayButtonSe();
      onLongPress_.Invoke();
		}
	}

	void InvokeRepeat() {
		if (isUseRepeatEvent_) {
			PlayButtonSe();
      onRepeat_.Invoke();
    }
  }

	/// <summary>
	/// ボタンのSEを発生させる.
	/// </summary>
	void PlayButtonSe() {
		// The sound plays when the button is interactable or when IsDisabledPlaySE is set. It also
		// needs a selected sound and a valid audio manager.
		if (IsDisabledPlaySE || interactable) {
			if (ButtonSE.HasValue && AudioManager.IsValid) {
				AudioManager.PlaySe(ButtonSE.Value, -1);
			}
		}
	}
}
