/*
 * Dialog that shows one mission's details. Its layout is an animator prefab instantiated under
 * this transform, and every lookup is rooted at the "MapMissionDetail" child, which is found once
 * and cached. Open waits until the animator is initialized. It then fills a MapMissionColumn built
 * with the detail layout's paths, the state text and the achievement stamp, waits one frame, and
 * waits for the dialog to close.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MapMissionDetailWindow : OKDialog
{
    /// <summary>
    /// Built on first access through Column, so its child lookups happen only after the layout
    /// prefab exists.
    /// </summary>
    private MapMissionColumn cachedColumn_;
    private CachedTransformFinder cachedMissionDetail_ =
        new CachedTransformFinder("MapMissionDetail");
    private CachedComponentFinder<TextMeshProUGUI> cachedProgress_ =
        new CachedComponentFinder<TextMeshProUGUI>("ContentSpace/ProgressSpace/TextMissionDetailSpace");
    private CachedComponentFinder<RectTransform> cachedStamp_ =
        new CachedComponentFinder<RectTransform>("ContentSpace/ProgressSpace/Progress/AchievementGroup");

    private Transform CachedMissionDetail
    {
        get
        {
            return cachedMissionDetail_.I(transform);
        }
    }

    private string ProgressText
    {
        set
        {
            cachedProgress_.GetComponent(CachedMissionDetail).text = value;
        }
    }

    private MapMissionColumn Column
    {
        get
        {
            // The column for the detail layout is built once and reused on every later Setup; it
            // has a description path and a bar, unlike list rows.
            return cachedColumn_ ?? (cachedColumn_ = new MapMissionColumn(
                CachedMissionDetail,
                "HeaderSpace/MissionName/TextMissionName",
                "ContentSpace/MissionDetailSpace/TextMissionDetail",
                "ContentSpace/ProgressSpace/Progress/Bar",
                "Slider",
                "ContentSpace/ProgressSpace/Progress/Count/TextCount"));
        }
    }

    private bool IsAchieved
    {
        set
        {
            cachedStamp_.GetComponent(CachedMissionDetail).gameObject.SetActive(value);
        }
    }

    protected override Animator CreateAnimator()
    {
        return ResourceLoader.LoadAndInstantiate<Animator>(
                "Mission/MapMissionDetail",
                ResourceLoader.DataFolder.MapUI,
                transform,
                false,
                true);
    }

    protected override void OnCreateAnimator()
    {
        base.OnCreateAnimator();
        // OkButton is assigned here from the instantiated layout, and Setup later relies on it to
        // change the button sound.
        OkButton = CachedMissionDetail.GetChildComponent<ExButton>(
            "FooterSpace/BtnClose");
    }

    public void Setup(MissionData data, QuestGameData game)
    {
        Column.Setup(data, game);
        ProgressText = MapMissionColumn.GetStateText(data.State);
        IsAchieved = data.IsAchieved;
        // キャンセルボタンのSEが無効に設定されていたので、キャンセルボタンを取得して設定する
        OkButton.GetComponent<ExButton>().SetButtonSE(ExButton.SEType.Cancel);
    }

    public IEnumerator Open(MissionData data, QuestGameData game)
    {
        if (!IsAnimatorInitialized)
        {
            // Setup needs the instantiated layout for CachedMissionDetail and OkButton, so it
            // waits until the animator is ready.
            yield return new WaitUntil(() => IsAnimatorInitialized);
        }
        Setup(data, game);
        yield return null;
        // NOTE: Animatorの表示開始のアニメーションが終了するまで1フレームかかるのです。
        yield return WaitForOpen2Close();
    }
}
