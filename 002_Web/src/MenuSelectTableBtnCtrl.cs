/*
 * Drives the OK and Cancel buttons under a list box. Initialize finds the buttons and the scroll
 * view under the given root and hooks up the click handlers. The first button pressed is latched
 * in IsSelect until ClearSelect is called. Showing or hiding a button resizes the scroll view,
 * using the indicator's sizes for with and without the button row.
 */
using starling;
using System;
using UnityEngine;
using UnityEngine.UI;


public class MenuSelectTableBtnCtrl
{
	//--------------------------------------------------------
	// 定義.
	//--------------------------------------------------------
	public enum Select
	{
		None,
		Ok,
		Cancel,
	}
	
	
	//--------------------------------------------------------
	// メンバ変数.
	//--------------------------------------------------------
	private GameObject btnSpace_;
	private RectTransform layoutRt_;
	private MenuLayoutSizeIndicator indicator_;
	private CachedGameObject cacheObj_ = new CachedGameObject("UI/ListBox/ListBoxAttachedBtn");
	private TMPro.TextMeshProUGUI okText_;
	private TMPro.TextMeshProUGUI cancelText_;
	
	
	//--------------------------------------------------------
	// プロパティ.
	//--------------------------------------------------------
	/// <summary>リストボックスアタッチ用オブジェクトを取得</summary>
	public GameObject ListBoxAttached
	{
		get { return cacheObj_.I; }
	}
	
	/// <summary>決定フラグ取得</summary>
	public Select IsSelect
	{
		get;
		private set;
	}
	
	/// <summary>OKボタン</summary>
	public Transform BtnOk
	{
		get;
		private set;
	}
	
	/// <summary>Cancelボタン</summary>
	public Transform BtnCancel
	{
		get;
		private set;
	}
	
	
	//--------------------------------------------------------
	// パブリック メソッド.
	//--------------------------------------------------------
	/// <summary>準備</summary>
	public void Initialize(Transform root)
	{
		IsSelect = Select.None;

		// Initialize expects root to contain List/Scroll View with a MenuLayoutSizeIndicator, and
		// BtnSpace holding BtnOk and BtnCancel, each with a Button and a Normal/Text label.
		layoutRt_ = root.Find("List/Scroll View") as RectTransform;
		indicator_ = layoutRt_.GetComponent<MenuLayoutSizeIndicator>();

		Transform rt = root.Find("BtnSpace");
		btnSpace_ = rt.gameObject;

		BtnOk = rt.Find("BtnOk");
		Button btn = BtnOk.GetComponent<Button>();
		// Listeners are added, not replaced, so calling Initialize twice on the same root
		// registers each handler twice.
		btn.onClick.AddListener(SetOk);
		okText_ = BtnOk.Find("Normal/Text").GetComponent<TMPro.TextMeshProUGUI>();

		BtnCancel = rt.Find("BtnCancel");
		btn = BtnCancel.GetComponent<Button>();
		btn.onClick.AddListener(SetCancel);
		cancelText_ = BtnCancel.Find("Normal/Text").GetComponent<TMPro.TextMeshProUGUI>();
	}
	
	/// <summary>決定リセット</summary>
	public virtual void ClearSelect()
	{
		IsSelect = Select.None;
	}

	/// <summary>OKボタン決定</summary>
	public void SetOk()
	{
		// Only the first press counts: after OK, a Cancel tap leaves IsSelect at Ok until
		// ClearSelect resets it to None.
		if (IsSelect != Select.None)
		{
			return;
		}

		IsSelect = Select.Ok;
	}

	/// <summary>Cancelボタン決定</summary>
	public void SetCancel()
	{
		if (IsSelect != Select.None)
		{
			return;
		}

		IsSelect = Select.Cancel;
	}

	/// <summary>OKボタンに表示するテキストを設定する</summary>
	public void SetOkText(string okText)
	{
		// リストボックスのボタンテキスト設定
		okText_.text = okText;
	}

	/// <summary>Cancelボタンに表示するテキストを設定する</summary>
	public void SetCancelText(string cancelText)
	{
		// リストボックスのボタンテキスト設定
		cancelText_.text = cancelText;
	}

	/// <summary>OKボタンを使用する</summary>
	public void UseOkButton(Boolean isUse)
	{
		// 使用しないVer.
		BtnOk.gameObject.SetActive(isUse);
		// The layout is recomputed after each visibility change, so the scroll view matches the
		// buttons now shown.
		this.UpdateLayoutSize();
	}

	/// <summary>Cancelボタンを使用する</summary>
	public void UseCancelButton(Boolean isUse)
	{
		// 使用しないVer.
		BtnCancel.gameObject.SetActive(isUse);
		this.UpdateLayoutSize();
	}

	/// <summary>リストボックスのサイズ情報を更新する</summary>
	private void UpdateLayoutSize()
	{
		// ボタンが全て非表示場合は、ボタンスペースのGameObject自体を非表示としレイアウトのサイズを変更する.
		if ((!this.BtnOk.gameObject.activeSelf) &&
			(!this.BtnCancel.gameObject.activeSelf))
		{
			this.btnSpace_.SetActive(false);
			this.layoutRt_.sizeDelta = this.indicator_.ListBoxSize;
		}
		else
		{
			this.btnSpace_.SetActive(true);
			// Any one visible button keeps the row. For example, OK hidden and Cancel shown still
			// uses ListBoxAttachSize; hiding Cancel too switches to ListBoxSize.
			this.layoutRt_.sizeDelta = this.indicator_.ListBoxAttachSize;
		}
	}
}
