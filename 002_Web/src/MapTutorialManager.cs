/*
 * Drives the map tutorial from a chapter number stored as a quest variable in the game data. Start
 * runs two coroutines through a Proxy component. The main loop locks the character buttons and
 * waits for the chapter to pass the treasure and equipment-purchase stages, sending telemetry at
 * each stage. At the purchase chapter it enables only button 0, marks it with an arrow until the
 * detail screen closes, then advances the chapter and unlocks all buttons. The relocate loop waits
 * until relocation is possible, shows a dialog once, and stores a flag so it is skipped
 * afterwards. The static helpers send telemetry only while the current quest is a tutorial.
 */
using System.Collections;
using System.Linq;
using UniRx;
using UnityEngine;

public class MapTutorialManager : UnityEngine.MonoBehaviour
{
    const int openTreasureChapter_ = 2;
    const int buyEquipChapter_ = 3;
    const string tutorialVariableName_ = "chap";
    const string tutorialRelocateVariableName_ = "p_tutorial_relocate_flag";

    /// <summary>
    /// False while no game data is loaded, so callers need no null check of their own.
    /// </summary>
    public static bool IsTutorial { get { return MapBody.GetGameData() != null && MapBody.GetGameData().QuestData.IsTutorial; } }
    public static bool IsYaorozuDetailTutorial { get { return IsTutorial && Chap < 4; } }
    public static bool IsTutorialAfterBuyEquip { get { return IsTutorial && Chap >= 3; } }

    MapCharacterMenu CharaMenu { get { return SingletonBehaviour<MapHud>.Instance.Footer.CharacterMenu; } }
    static int Chap
    {
        get { return MapBody.GetGameData().QuestVariable.GetValueOrDefault(tutorialVariableName_); }
        set
		{
			// デバッグメニューで進行度を（任意に）操作できるので，一応1つ前へ戻れないようにしておく
			if ( Chap < value )
			{
				MapBody.GetGameData().QuestVariable.SetValue(tutorialVariableName_, value); }
			}
	}

	bool RelocateFlag
	{
		get { return MapBody.GetGameData().QuestVariable.GetValueOrDefault(tutorialRelocateVariableName_) > 0; }
		// Stored as 1 or 0 because quest variables hold integers.
		set { MapBody.GetGameData().QuestVariable.SetValue(tutorialRelocateVariableName_, value ? 1 : 0); }
	}

    Proxy RoutineProxy { get; set; }

	void Start()
    {
        // Reuses an existing Proxy on this object if one is present.
        RoutineProxy = this.gameObject.GetOrAddComponent<Proxy>();
        RoutineProxy.StartAnyway(Proxy.RoutineType.MainLoop, TutorialLoop());
        RoutineProxy.StartAnyway(Proxy.RoutineType.Relocate, TutorialRelocateLoop());
    }

    IEnumerator TutorialLoop()
    {
        // CharaMenu is reached through the HUD footer, so both it and the game data must exist
        // before buttons can be locked.
        yield return new WaitUntil(() => MapBody.GetGameData() != null && CharaMenu != null);
        // With no indices passed, every character button is disabled.
        LockCharaButtons(CharaMenu);

        // たから箱開く前のTL
        Chap = 1;
        yield return new WaitUntil(() => MapBody.Available);
        // A session already past this chapter skips the wait, but its stage telemetry is still
        // sent below.
        if (Chap < openTreasureChapter_)
        {
            yield return new WaitUntil(() => Chap >= openTreasureChapter_);
        }
        SendTelemetryIfTutorialQuest(Telemetry.TutorialRecord.Stage.TreasureFinish);

        // 素材回収TL
        if (Chap < buyEquipChapter_)
        {
            yield return new WaitUntil(() => Chap >= buyEquipChapter_);
        }
        SendTelemetryIfTutorialQuest(Telemetry.TutorialRecord.Stage.ShopFinish);

        // 装備購入TL
        if(Chap == buyEquipChapter_)
		{
			LockCharaButtons(CharaMenu, 0);
			ShowArrowOnCharaButton(CharaMenu, 0);
            // Waits for the first close of the detail screen only.
            yield return SingletonBehaviour<MapHud>.Instance.OnCloseYaorozuDetailAsObservable().FirstOrDefault().StartAsCoroutine();
            // Chapter 4 ends IsYaorozuDetailTutorial, which requires Chap < 4.
            Chap = buyEquipChapter_ + 1;
			MapBody.GetGameData().UpdateMission();
        }
        SendTelemetryIfTutorialQuest(Telemetry.TutorialRecord.Stage.EquipFinish);
        UnlockCharaButtons(CharaMenu);
    }

	IEnumerator TutorialRelocateLoop()
	{
		yield return new WaitUntil(() => MapBody.GetGameData() != null);
		if (RelocateFlag)
		{
			yield break;
		}

		while (true)
		{ 
			yield return new WaitUntil(MapHeader.IsRelocatable);
			// UpdateMission can change whether relocation is possible, so the condition is checked
			// again before the dialog and the loop waits again if it has become false.
			MapBody.GetGameData().UpdateMission();
			if (!MapHeader.IsRelocatable())
			{
				continue;
			}

			// The game state holds the dialog state while the dialog is open and returns to Move
			// afterwards.
			MapBody.GameState = MapGameState.TutorialRelocateDialog;
			yield return SingletonBehaviour<TopDialogManager>.Instance
				.ShowOkWithId ( "MapTutorialRelocationDiagTitle", "MapTutorialRelocationDiagMsg" );
			MapBody.GameState = MapGameState.Move;
			break;
		}

		// Persisted in the quest variables, so later runs exit at the RelocateFlag check.
		RelocateFlag = true;
	}

	void LockCharaButtons(MapCharacterMenu menu, params int[] enableButtonIndices)
    {
        foreach (var i in Enumerable.Range(0, menu.CharaButtonLength))
        {
            menu.SetTutorialTouchEnable(i, enableButtonIndices.Contains(i));
        }
    }

    void ShowArrowOnCharaButton(MapCharacterMenu menu, params int[] buttonIndices)
    {
        // Indices at or beyond the button count are ignored instead of throwing.
        foreach (var index in buttonIndices.Where(x => x < menu.CharaButtonLength))
        {
            var button = menu.CharacterButtons.ElementAt(index);
            var buttonRect = button.GetComponent<RectTransform>();
            // The button's 2D position is scaled by 100 and raised by half the button's rect
            // height.
            var effectPos = (button.transform.GetPos2D() * 100f) + (Vector2.up * (buttonRect.rect.height / 2f));
            SingletonBehaviour<MapScenarioObjects>.Instance.ShowTutorialArrow(
                (int)MapScenarioObjects.TutorialArrowEffectType.MyChara,
                TutorialArrowType.LongTap, effectPos);
        }
    }

    void UnlockCharaButtons(MapCharacterMenu menu)
    {
        foreach (var i in Enumerable.Range(0, menu.CharaButtonLength))
        {
            menu.SetTutorialTouchEnable(i, true);
        }
        SingletonBehaviour<MapScenarioObjects>.Instance.HideTutorialArrow(
            (int)MapScenarioObjects.TutorialArrowEffectType.MyChara);
    }

    public static void SendTelemetryIfTutorialQuest(Telemetry.TutorialRecord.Stage stage)
    {
        if (!IsTutorial)
        {
            return;
        }
        Singleton<MenuLocalDataUtility>.Instance.SendTelemetry(stage, true);
    }

    public static void SendActionStartTelemetryIfTutorialQuest(MapActionPointType type)
    {
        if (!IsTutorial)
        {
            return;
        }
        switch (type)
        {
            case MapActionPointType.TreasureBox:
                SendTelemetryIfTutorialQuest(Telemetry.TutorialRecord.Stage.TreasureStart);
                break;
            case MapActionPointType.Shop:
                SendTelemetryIfTutorialQuest(Telemetry.TutorialRecord.Stage.ShopStart);
                break;
            default:
                break;
        }
    }

    private class Proxy : MonoBehaviourCoroutineProxy<Proxy.RoutineType>
    {
        public enum RoutineType
        {
            MainLoop = 0,
            Relocate
        }

        public override bool Equals(RoutineType x, RoutineType y)
        {
            return x == y;
        }

        public override int GetHashCode(RoutineType obj)
        {
            return (int)obj;
        }
    }
}
