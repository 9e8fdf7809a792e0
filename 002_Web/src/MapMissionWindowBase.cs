/*
 * Shared base for mission list dialogs. Subclasses supply the window root, the clear-mission text
 * and a Setup that fills the list. WaitForOpen2Close reads the current game data, writes the quest
 * name and clear-mission text, calls the subclass Setup, sets the button sound, and then hands off
 * to OKDialog's own wait. Awake passes the window's animator, footer button and tap guard to
 * OKDialog.Setup.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using starling;

public abstract class MapMissionWindowBase : OKDialog
{
    protected abstract Transform CachedWindow
    {
        get;
    }

    protected abstract TextMeshProUGUI CachedClearMission
    {
        get;
    }

    protected abstract void Setup(QuestGameData game);

    private CachedComponentFinder<TextMeshProUGUI> cachedQuestName_ = new CachedComponentFinder<TextMeshProUGUI>(
        "HeaderSpace/QuestName/TextQuestName");

    private string QuestName
    {
        set
        {
            cachedQuestName_.GetComponent(CachedWindow).text = value;
        }
    }

    private string ClearMission
    {
        set
        {
            // The subclass property may yield no component, so the text is written only when one
            // was found.
            if (CachedClearMission)
            {
                CachedClearMission.text = value;
            }
        }
    }

    public override IEnumerator WaitForOpen2Close()
    {
        // The game data is assumed to exist; MapMissionMenu creates these windows only after
        // GetGameData has returned a value.
        var game = MapBody.GetGameData();
        QuestName = game.QuestData.Name;
        // Shows the current clear mission's Name, with the localized MapFreeQuestName text as the
        // alternative given to N.
        ClearMission = game.Missions.CurrentClearMission.N("MapFreeQuestName".ToMixed(), c => c.Name);
        Setup(game);
        // キャンセルボタンのSEが無効に設定されていたので、キャンセルボタンを取得して設定する
        OkButton.GetComponent<ExButton>().SetButtonSE(ExButton.SEType.Cancel);
        yield return base.WaitForOpen2Close();
    }

    protected virtual void Awake()
    {
        // A missing footer button or tap guard is looked up with the OrDefault variant, so it is
        // passed on as null rather than failing here.
        Setup(CachedWindow.GetComponent<Animator>(),
              CachedWindow.GetChildComponentOrDefault<Button>("FooterSpace/Btn"),
              transform.GetChildComponentOrDefault<Tapguard>("MapMissionTapguard"));
    }
}
