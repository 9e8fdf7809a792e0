/*
 * Forwards a Toggle's value changes to onValueOn_ when it turns on and to onValueOff_ when it
 * turns off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// チックボックスのヘルパー
/// </summary>
[RequireComponent(typeof(Toggle))]
public class ToggleHelper : MonoBehaviour {
	/// <summary>値が変化したら呼ばれるイベント</summary>
	[SerializeField]
	public UnityEvent onValueOn_;

	/// <summary>値が変化したら呼ばれるイベント</summary>
	[SerializeField]
	public UnityEvent onValueOff_;

	private Toggle toggle_;
	
	/// <summary>
	/// 始めの処理
	/// </summary>
	public void Start(){
		toggle_ = GetComponent<Toggle>();
		// Hooked up in Start, so changes before Start are not forwarded; setting isOn from code
		// also triggers it.
		toggle_.onValueChanged.AddListener( OnValueChanged );
	}

	/// <summary>
	/// 値を更新したときに呼ぶイベント
	/// </summary>
	/// <param name="on"></param>
	public void OnValueChanged(bool on){
		// 値が変化したら呼ばれるイベント
		if(on){
			onValueOn_.Invoke();
		} else {
			onValueOff_.Invoke();
		}
	}
}
