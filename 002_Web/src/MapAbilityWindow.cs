/*
 * Shows a scrollable list of map abilities in a dialog. OpenWindow hides the plates from the last
 * opening, then fills one plate per ability, reusing pooled plates or instantiating new ones. It
 * resizes the list panel by ability count, then runs the open animation until the dialog closes.
 * Plates are kept in storage_ and reused whenever their object is inactive.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MapAbilityWindow : OKDialog {
    private CachedComponentFinder<ScrollRect> cachedScroll_ = new CachedComponentFinder<ScrollRect>("MapAbilityActiveList/ContentSpace/ScrollView");
    private ScrollRect CachedScroll { get { return cachedScroll_.GetComponent(transform); } }

    private List<MapAbilityPlate> storage_ = new List<MapAbilityPlate>();
    private QuestGameData Game { get { return MapBody.IsValid ? MapBody.Instance.GameData : null; } }

    private CachedComponentFinder<RectTransform> cachedRect_ = new CachedComponentFinder<RectTransform>("MapAbilityActiveList");
    private RectTransform CachedRect { get { return cachedRect_.GetComponent(transform); } }
    private MapHudParameter Param { get { return MapHud.Instance.Param; } }

    protected override void Start() {
        base.Start();
        // The animator stays off until OpenImpl turns it on, and OpenImpl turns it off again once
        // the dialog has closed.
        SetAnimatorActive(false);
    }

    private MapAbilityPlate Spawn() {
        // Takes the first pooled plate whose object is inactive and instantiates a new one only
        // when none is free. For example, with 3 hidden plates, requests 1 to 3 reuse them and
        // request 4 creates a fourth.
        var retVal = storage_.FirstOrDefault(x => !x.ParentObject.activeSelf);
        if (retVal == null) {
            // 作っていない分を作る.
            var obj = Instantiate<GameObject>(Param.AbilityPlatePrefab, CachedScroll.content, false);
            retVal = new MapAbilityPlate(obj);
            storage_.Add(retVal);
        }
        retVal.ParentObject.SetActive(true);

        return retVal;
    }

    private void Recall() {
        // Hides every child of the scroll content, which frees all pooled plates for Spawn.
        foreach (Transform child in CachedScroll.content) {
            child.gameObject.SetActive(false);
        }
    }

    private void Setup(List<MapAbilityData> ability) {
        // With no valid game data the previous list is left as it is. Otherwise the list is
        // redrawn, and the panel height comes from Param by ability count while the width stays
        // the current one.
        if (Game == null) { return; }

        // 前回表示したアビリティ一覧表.
        Recall();

        // 表示設定.
        foreach (var item in ability) {
            var p = Spawn();
            p.Setup(item);
        }

        // 大きさチェンジ.
        CachedRect.sizeDelta = new Vector2(CachedRect.rect.width, Param.GetAbilityWindowHeight(ability.Count()));
    }

    /// <summary>
    /// ウィンドウを開く.
    /// </summary>
    public void OpenWindow(List<MapAbilityData> ability) {
        Setup(ability);
        StartCoroutine(OpenImpl());
    }

    private IEnumerator OpenImpl() {
        SetAnimatorActive(true);
        yield return WaitForOpen2Close();
        SetAnimatorActive(false);
    }
}
