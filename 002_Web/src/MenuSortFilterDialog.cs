/*
 * Builds a modal sort-and-filter dialog on the persistent TopCanvas: a dimmed tap guard sits
 * behind an animated panel. T1 and T2 components added to the panel supply the IMenuSort and
 * IMenuFilter. Header toggles switch between the sort and filter panes. The execute button commits
 * the sort, runs the callback set by RegisterExecuteFunc and closes the dialog, and the reset
 * button restores filter defaults. SetActive opens and closes the dialog, and both the execute
 * button and a tap on the guard close through it. Opening always returns to the sort tab and
 * brings the dialog in front.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/*********************************************************

	@class	ソートフィルタダイアログ
	@note	アイテムソート＆フィルターを行うダイアログ

 *********************************************************/
public class MenuSortFilterDialog<T1, T2> where T1 : MenuSortBase where T2 : MenuFilterBase
{
    //! 定数
    private starling.CachedGameObject cachedObject_ = new starling.CachedGameObject("UI/_Common/SortFilter/SortFilterBase");

    //! タップ防止
    private GameObject tapguard_;

    //! ゲームオブジェクト
    private GameObject object_;

    //! 制御
    private MenuInOutAnimator animator_;
    private System.Action executeFunc_;
    private MenuToggle sortToggle_;
    private MenuToggle filterToggle_;
    private Transform executeRoot_;
    private Transform resetRoot_;

    //! コンストラクタ
    public MenuSortFilterDialog(Transform root, string name, MenuProperty.SortType type, System.Action<MenuProperty.SortType> setSaveData)
    {
        var        obj = new GameObject(name);
        RectTransform rt = obj.AddComponent<RectTransform>();
        // The object lives under TopCanvas of the DontDestroyObjects singleton rather than under
        // root, so it is registered with a MenuDestroyBeholder on root below.
        rt.SetParent(SingletonBehaviour<DontDestroyObjects>.Instance.transform.Find("TopCanvas"));
        rt.localPosition = new Vector3(0f, 0f, 0f);
        rt.localScale = new Vector3(1f, 1f, 1f);
        object_ = obj;

        // シーン切替先に消されるようにコンポーネントにも登録
        var beholder = root.gameObject.AddComponent<MenuDestroyBeholder>();
        beholder.RegisterObject(obj);

        // タップ防止
        MakeTapguard(rt);

        // オブジェクト作成
        var animObj = new MenuAnimatorObject(rt, cachedObject_.I, "Dialog");

        // アニメーション取得
        animObj.RootObject.transform.localScale = Vector3.zero;
        animator_ = animObj.Animator;

        executeFunc_ = null;
        // IsActive starts from whether layer 0 of the animator is in the "Show" state, so
        // SetActive's same-state check matches the prefab's starting state.
        IsActive = animator_.IsName(0, "Show");

        // ソート、フィルター
        SetupSortFilter(animObj.RootObject.transform, type, setSaveData);
    }

    //! アクティブフラグへのアクセス
    public bool IsActive { get; private set; }

    //! ソートへのアクセス
    public IMenuSort Sort { get; private set; }

    //! フィルタへのアクセス
    public IMenuFilter Filter { get; private set; }

    // ソート、フィルター
    private void SetupSortFilter(Transform root, MenuProperty.SortType type, System.Action<MenuProperty.SortType> setSaveData)
    {
        // ソート
        var sort = root.gameObject.AddComponent<T1>();
        // Sort and Filter are read only after Initialize, the call in which the components assign
        // them.
        sort.Initialize(type, setSaveData);

        // フィルター
        var filter = root.gameObject.AddComponent<T2>();
        filter.Initialize();

        Sort   = sort.Sort;
        Filter = filter.Filter;

        // ソート、フィルター切替
        var trans = root.Find("HeaderSpace/ToggleBtn/BtnSort");
        sortToggle_ = new MenuToggle(trans.GetComponent<Toggle>(), trans.GetComponent<Animator>());
        sortToggle_.IsOn = true;
        sortToggle_.IsOnAnimator.SetTrigger("On");
        sortToggle_.ToggleEvent.OnEvent.AddListener(SortButtonCallback);

        trans = root.Find("HeaderSpace/ToggleBtn/BtnFilter");
        filterToggle_ = new MenuToggle(trans.GetComponent<Toggle>(), trans.GetComponent<Animator>());
        filterToggle_.IsOn = false;
        filterToggle_.IsOnAnimator.SetTrigger("Off");
        filterToggle_.ToggleEvent.OnEvent.AddListener(FilterButtonCallback);

        // 決定・初期化ボタン
        executeRoot_ = root.Find("BtnHorizontalLayout/BtnLayout01");
        resetRoot_ = root.Find("BtnHorizontalLayout/BtnLayout00");

        // Called once here to match the sort toggle set on above; it needs executeRoot_ and
        // resetRoot_, so it must follow their lookup.
        SortButtonCallback();

        // 決定ボタン
        Button executeButton = executeRoot_.Find("Btn").GetComponent<Button>();
        executeButton.onClick.AddListener(ExecuteButtonCallback);

        // 初期化ボタン
        Button resetButton = resetRoot_.Find("Btn").GetComponent<Button>();
        resetButton.onClick.AddListener(ResetButtonCallback);
    }

    //! フィルターボタンコールバック
    private void FilterButtonCallback()
    {
        Sort.SetActive(false);
        Filter.SetActive(true);

        executeRoot_.gameObject.SetActive(true);

        resetRoot_.gameObject.SetActive(true);
    }

    //! ソートボタンコールバック
    private void SortButtonCallback()
    {
        Sort.SetActive(true);
        Filter.SetActive(false);

        executeRoot_.gameObject.SetActive(true);

        // The reset button is hidden on the sort pane since ResetButtonCallback only restores
        // filter defaults.
        resetRoot_.gameObject.SetActive(false);
    }

    //! 決定ボタンコールバック
    private void ExecuteButtonCallback()
    {
        // The sort is committed before the registered callback runs, so the callback sees the new
        // CurrentSort.
        Sort.ExecuteAction();

        Execute();

        SetActive(false);
    }

    //! 初期化ボタン（初期化）コールバック
    private void ResetButtonCallback()
    {
        Filter.SetDefault();
    }

    //! 決定時のコールバック関数を登録
    public void RegisterExecuteFunc(Action executeFunc)
    {
        executeFunc_ = executeFunc;
    }

    //! 実行
    public void Execute()
    {
        if(executeFunc_ != null) {
            executeFunc_();
        }
    }

    // タップ防止作成
    private void MakeTapguard(Transform parent)
    {
        tapguard_ = new GameObject("Tapguard");

        var img = tapguard_.AddComponent<Image>();
        // Half-transparent black, sized to the screen in pixels; adding the Image gives the object
        // a RectTransform, which the cast below relies on.
        img.color = new Color(0f, 0f, 0f, 0.5f);

        RectTransform rt = tapguard_.transform as RectTransform;
        // Parented before the dialog is created, so it is an earlier sibling and draws behind the
        // panel, while any tap on it closes the dialog.
        rt.SetParent(parent);
        rt.sizeDelta = new Vector2(Screen.width, Screen.height);

        rt.localPosition = new Vector3(0f, 0f, 0f);
        rt.localScale = new Vector3(1f, 1f, 1f);

        var component = tapguard_.AddComponent<MenuClickComponent>();
        component.ClickEvent = () => { SetActive(false); };

        tapguard_.SetActive(false);
    }

    //! ダイアログをアクティブ設定
    public void SetActive(bool isActive)
    {
        if (animator_ == null) {
            return;
        }

        // Repeated calls with the current state do nothing, so animations and the tap guard are
        // not re-triggered.
        if (IsActive == isActive) {
            return;
        }

        if (isActive)
        {
			animator_.In();

            tapguard_.SetActive(true);

            sortToggle_.IsOn = true;
            sortToggle_.Animator.ResetTrigger("On");
            sortToggle_.IsOnAnimator.SetTrigger("On");
            SortButtonCallback();

            // Moved to the last sibling so it draws above anything else under TopCanvas.
            object_.transform.SetAsLastSibling();
            Sort.ResetPosition();
            Filter.ResetPosition();
		}
		else {
			animator_.Out();

			tapguard_.SetActive(false);
		}

        IsActive = isActive;
    }
}
