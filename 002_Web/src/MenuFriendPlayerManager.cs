/*
 * Friend menu screen. Awake builds the title bar and the animated option list and wires four
 * option buttons to SetMode. SetMode destroys any open sub-screen, creates the chosen one and
 * hides the option list. It also registers a back action that returns to the top menu. Update
 * forwards each frame to the open sub-screen, and FadeOut waits for that sub-screen to fade before
 * hiding the menu.
 */
using UnityEngine;
using System.Collections;

public class MenuFriendPlayerManager : MonoBehaviour
{
    MenuAnimatorObject object_ = null;
    MenuMilestone milestone_ = null;
    IMenuFriendPlayer friend_ = null;

    starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/Friend/Friend");

    /// <summary>
    /// None is the top option list with no sub-screen open; SetMode handles it in its default
    /// branch.
    /// </summary>
    enum Mode
    {
        None,
        Follow,
        Follower,
        Search,
        Helper,
    }

    private void Awake()
    {
        // The milestone is named after this GameObject with "Milestone" appended.
        milestone_ = new MenuMilestone(transform, gameObject.name + "Milestone");
        milestone_.Title.text = MixedTextMasterData.GetValue("MenuTitleFriend");

        object_ = new MenuAnimatorObject(transform, cacheObj_.I, "Friend");

        Transform rootTransform = object_.RootObject.transform;
        // The four option plates are looked up by name under this list in the instantiated prefab.
        Transform list = rootTransform.Find("List/Scroll View/Viewport/ListLayout");

        UnityEngine.UI.Button button;

        button = list.Find("Follow/OptionPlate").GetComponent<UnityEngine.UI.Button>();
        // Each listener captures a fixed Mode, so a tap always opens the same sub-screen.
        button.onClick.AddListener(() => { SetMode(Mode.Follow); });

        button = list.Find("Follower/OptionPlate").GetComponent<UnityEngine.UI.Button>();
        button.onClick.AddListener(() => { SetMode(Mode.Follower); });

        button = list.Find("Search/OptionPlate").GetComponent<UnityEngine.UI.Button>();
        button.onClick.AddListener(() => { SetMode(Mode.Search); });

        button = list.Find("Helper/OptionPlate").GetComponent<UnityEngine.UI.Button>();
        button.onClick.AddListener(() => { SetMode(Mode.Helper); });
    }

    // Use this for initialization
    void Start()
    {
        Telemetry.SceneRecord.Send(Telemetry.SceneRecord.Type.MenuFriendMenu);

        // The screen starts its own fade-in only when no MenuManager instance exists; otherwise
        // nothing here starts it.
        if (SingletonBehaviour<MenuManager>.Instance == null)
        {
            StartCoroutine(FadeIn());
        }

        MenuTutorialImage.Type type = MenuTutorialImage.Type.Friend;
        // The friend tutorial image is shown only until it has been marked as viewed.
        if (Singleton<MenuLocalDataUtility>.Instance.IsViewedTutorial(type) == false)
        {
            MenuTutorialImage tutorial = MenuTutorialImage.GetTutorialImage(gameObject);
            tutorial.Show(type);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // While a sub-screen is open, it gets an Update call every frame.
        if (friend_ != null)
        {
            friend_.Update();
        }
    }

    private void SetActive(bool isActive)
    {
        if (isActive)
        {
            // The back action is registered again each time the option list is shown, so back then
            // leads Home.
            MenuManager.RegisterBackButtonAction(BackButtonCallback);
            object_.Animator.In();
        }
        else
        {
            object_.Animator.Out();
        }
    }

    private void BackButtonCallback()
    {
        MenuManager.LoadStart(MenuManager.Scene.Home);
    }

    public IEnumerator FadeIn()
    {
        // This waits until Awake has created milestone_ before animating it.
        yield return new WaitWhile(() => { return (milestone_ == null); });

        milestone_.In();
        SetActive(true);

        // The coroutine ends once layer 0 of the animator reaches the "Show" state.
        yield return new WaitUntil(() => { return object_.Animator.IsName(0, "Show"); });
    }

    public IEnumerator FadeOut()
    {
        yield return new WaitWhile(() => { return (milestone_ == null); });

        milestone_.Out();
        SetActive(false);

        if (friend_ != null)
        {
            // Any open sub-screen finishes its own fade-out before the menu waits for "Hide".
            yield return friend_.FadeOut();
        }

        yield return new WaitUntil(() => { return object_.Animator.IsName(0, "Hide"); });
    }

    private void SetMode(Mode modeId)
    {
        // At most one sub-screen exists at a time; the old one is destroyed before a new one is
        // built.
        if (friend_ != null)
        {
            friend_.Destroy();
            friend_ = null;
        }

        switch (modeId)
        {
            case Mode.Follow:
                Telemetry.SceneRecord.Send(Telemetry.SceneRecord.Type.MenuFollowList);
                milestone_.Title.text = MixedTextMasterData.GetValue("MenuTitleFriendFollow");
                friend_ = new MenuFriendFollowTable(transform);
                // The option list animates out while the new sub-screen takes its place.
                SetActive(false);
                break;
            case Mode.Follower:
                Telemetry.SceneRecord.Send(Telemetry.SceneRecord.Type.MenuFollowerList);
                milestone_.Title.text = MixedTextMasterData.GetValue("MenuTitleFriendFollower");
                friend_ = new MenuFriendFollowerTable(transform);
                SetActive(false);
                break;
            case Mode.Search:
                Telemetry.SceneRecord.Send(Telemetry.SceneRecord.Type.MenuFindPlayer);
                milestone_.Title.text = MixedTextMasterData.GetValue("MenuTitleFriendSearch");
                friend_ = new MenuFriendPlayerSearch(transform);
                SetActive(false);
                break;
            case Mode.Helper:
                Telemetry.SceneRecord.Send(Telemetry.SceneRecord.Type.MenuHelperEdit);
                milestone_.Title.text = MixedTextMasterData.GetValue("MenuTitleFriendHelper");
                friend_ = new MenuFriendRegisterHelper(transform);
                SetActive(false);
                break;
            // The default branch covers None. It resets the title and shows the option list, and
            // it returns early so that the back action set by SetActive(true) is not replaced.
            default:
                Telemetry.SceneRecord.Send(Telemetry.SceneRecord.Type.MenuFriendMenu);
                milestone_.Title.text = MixedTextMasterData.GetValue("MenuTitleFriend");
                SetActive(true);
                return;
        }

        // Back from any sub-screen returns to the top option list through SetMode(None).
        MenuManager.RegisterBackButtonAction(() => { SetMode(Mode.None); });
    }
}
