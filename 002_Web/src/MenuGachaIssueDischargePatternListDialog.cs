/*
 * A full-screen dialog that lists a gacha's lottery patterns as buttons. WaitForShowIssueList
 * yields until a button writes its pattern into the shared Ref or the back button is pressed, then
 * closes. Create builds a screen-sized RectTransform object with a transparent tap guard and
 * attaches the dialog to it. The buttons come from pooled storage that instantiates text plates
 * into the scroll content.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MenuGachaIssueDischargePatternListDialog : AnimatorDialog
{
    private CachedComponentFinder<ScrollRect> cachedScroll_ = new CachedComponentFinder<ScrollRect>(string.Empty);
    private ScrollRect Scroll { get { return cachedScroll_.GetComponentInChildren(transform); } }

    private ActivatableStorage<IssueButton> cachedStorage_;
    private ActivatableStorage<IssueButton> Storage
    {
        get
        {
            // Created lazily; its factory instantiates the text plate prefab under the scroll
            // view's content.
            return cachedStorage_ ?? (cachedStorage_ = new ActivatableStorage<IssueButton>(
                    () => new IssueButton(cachedButton_.Instantiate(Scroll.content)), -1));
        }
    }
    private starling.CachedGameObject cachedButton_ = new starling.CachedGameObject("UI/ListLine/Parts/TextPlate");

    protected override Animator CreateAnimator()
    {
        return ResourceLoader.LoadAndInstantiate<Animator>(
            "UI/ListLine/ListLine",
            ResourceLoader.DataFolder.Root,
            transform, false);
    }

    public IEnumerator WaitForShowIssueList(MenuGachaData data, Ref<GachaDischargePatternMasterData> pattern)
    {
        SetAnimatorActive(true);
        // Returns the previous buttons to the pool before spawning new ones, so reopening the
        // dialog does not stack lists.
        Storage.RecallAll();
        // Reset so that a selection left from an earlier opening does not end the wait at once.
        RefEx.Set(pattern, null);

        foreach (var x in data.GachaLotteryInfo)
        {
            Storage.Spawn().Setup(x,pattern);
        }

        bool pushBack = false;
        // Takes over the back button for the duration of the wait; the handler is popped once the
        // dialog closes.
        MenuManager.PushBackButtonAction(() => pushBack = true);

        Open();
        // On back, the pattern stays null, and the caller treats that as a cancel.
        yield return new WaitUntil(() => RefEx.Get(pattern) != null || pushBack);
        Close();

        MenuManager.PopBackButtonAction();
        SetAnimatorActive(false);
    }

    public static MenuGachaIssueDischargePatternListDialog Create(Transform parent)
    {
        var go = new GameObject("MenuGachaIssueList", new Type[]{typeof(RectTransform)});
        go.transform.SetParent(parent, false);
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(CameraUtility.Width, CameraUtility.Height);
        go.AddComponent<Tapguard>().Transparent = true;
        return go.AddComponent<MenuGachaIssueDischargePatternListDialog>();
    }

    private class IssueButton : ActivatableGameObject
    {
        private CachedComponentFinder<Button> cachedButton_ = new CachedComponentFinder<Button>(string.Empty);
        private CachedComponentFinder<TextMeshProUGUI> cachedMessage_ =
            new CachedComponentFinder<TextMeshProUGUI>("Normal/TextTitle");

        public IssueButton(GameObject instance)
            : base(instance)
        {

        }

        public Button Btn { get { return cachedButton_.GetOrAddComponent(I.transform); } }
        public TextMeshProUGUI Message { get { return cachedMessage_.GetComponent(I.transform); } }

        public void Setup(
            GachaDischargePatternMasterData master,
            Ref<GachaDischargePatternMasterData> result)
        {
            // Pooled buttons are reused, so old listeners are removed to stop a stale pattern from
            // being written.
            Btn.onClick.RemoveAllListeners();
            Btn.onClick.AddListener(() => RefEx.Set(result, master));
            Message.text = master.Name;
        }
    }
}
