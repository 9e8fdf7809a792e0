/*
 * A singleton that routes map message requests to five child components found by name: the main
 * message window, the monitor window, the input window, the battle monitor window and the scenario
 * dialog manager. Each show method is a coroutine. It first closes windows that would overlap,
 * such as the bottom monitor before a main message, or the main message before a bottom monitor or
 * an input prompt. It then yields the target's own coroutine, so the caller waits until that
 * window's wait ends. DisActive starts the main, monitor and input hides without waiting, while
 * WaitForDisable yields on StartCoroutineZip over the matching wait-for-hide coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapMessageHud : SingletonBehaviour<MapMessageHud>
{
	/// <summary>
	/// Each finder is keyed by a child object name, and the properties below resolve it against
	/// this transform through GetOrAddComponent on every access.
	/// </summary>
	CachedComponentFinder<MapMessageWindow> cachedMessageWindow_ = new CachedComponentFinder<MapMessageWindow>("MapMessageWindow");
	CachedComponentFinder<MapMonitorWindow> cachedMonitorWindow_ = new CachedComponentFinder<MapMonitorWindow>("MapMonitorWindow");
	CachedComponentFinder<MapInputWindow> cachedInputWindow_ = new CachedComponentFinder<MapInputWindow>("MapInputWindow");
	CachedComponentFinder<BattleMonitorWindow> cachedBattleMonitorWindow_ = new CachedComponentFinder<BattleMonitorWindow>("BattleMonitorWindow");
	CachedComponentFinder<MapScenarioDialogManager> cachedDialogManager_ = new CachedComponentFinder<MapScenarioDialogManager>("Dialog");

	MapMessageWindow MessageWindow { get { return cachedMessageWindow_.GetOrAddComponent(transform); } }
	MapMonitorWindow MonitorWindow { get { return cachedMonitorWindow_.GetOrAddComponent(transform); } }
	MapInputWindow InputWindow { get { return cachedInputWindow_.GetOrAddComponent(transform); } }
	BattleMonitorWindow BattleMonitorWindow { get { return cachedBattleMonitorWindow_.GetOrAddComponent(transform); } }
	MapScenarioDialogManager DialogManager { get { return cachedDialogManager_.GetOrAddComponent(transform); } }

	public IEnumerator ShowMessage(string message, string characterName = null, float speed = MapMessageTextBase.DefaultMessageSpeed)
	{
		// The bottom monitor slot is the counterpart of the main window, so it is closed first and
		// the top slot is left as it is. Only this plain variant also calls SetDisable on the
		// monitor window.
		HideMonitorMessage(MonitorWindowPosition.Bottom);
		MonitorWindow.SetDisable();
		yield return MessageWindow.ShowMessage(message, characterName, speed);
	}

	/// <summary>
	/// The choice variants pass onSelect through, and MessageWindow calls it with the chosen index
	/// after its choice list animates out. If exitPredicate returns true, the wait ends early.
	/// </summary>
	public IEnumerator ShowWordChoiceMessage(string message, string wordChoice, Action<int> onSelect, string characterName, float speed = MapMessageTextBase.DefaultMessageSpeed, Func<bool> exitPredicate = null)
	{
		HideMonitorMessage(MonitorWindowPosition.Bottom);
		yield return MessageWindow.ShowWordChoiceMessage(message, wordChoice, onSelect, characterName, speed, exitPredicate);
	}

	public IEnumerator ShowTextChoiceMessage(string message, string textChoice, Action<int> onSelect, string characterName, float speed = MapMessageTextBase.DefaultMessageSpeed, Func<bool> exitPredicate = null)
	{
		HideMonitorMessage(MonitorWindowPosition.Bottom);
		yield return MessageWindow.ShowTextChoiceMessage(message, textChoice, onSelect, characterName, speed, exitPredicate);
	}

	public IEnumerator ShowTextChoiceResult(string message, string textChoice, int myPlayerId, List<List<int>> userChoiceIndexes, float speed = MapMessageTextBase.DefaultMessageSpeed, Func<bool> exitPredicate = null)
	{
		HideMonitorMessage(MonitorWindowPosition.Bottom);
		yield return MessageWindow.ShowTextChoiceResult(message, textChoice, myPlayerId, userChoiceIndexes, speed, exitPredicate);
	}

	public void HideMessage()
	{
		MessageWindow.HideMessage();
	}

	public IEnumerator ShowMonitorMessage(MonitorWindowPosition pos,
		string message, string characterName, int charaId,
		float offset = 0.0f, float speed = MapMessageTextBase.DefaultMessageSpeed, bool isPlaySe = false)
	{
		if (pos == MonitorWindowPosition.Bottom)
		{
			// 対になるものを閉じる
			HideMessage();
		}
		// The main window is dimmed for either position, but MapMessageWindow.SetEnable(false)
		// shows its overlays only when no hide is running. After the bottom-position HideMessage
		// above starts a hide, the window is left undimmed.
		MessageWindow.SetEnable(false);
		yield return MonitorWindow.ShowMessage(pos, message, characterName, charaId,  offset, speed, isPlaySe);
	}

	public void HideMonitorMessage(MonitorWindowPosition pos)
	{
		MonitorWindow.HideMessage(pos);
	}

	/// <summary>
	/// Both input overloads close the main message and then wait on the input window. The second
	/// overload passes the character limits and the prohibited-word flag through unchanged.
	/// </summary>
	public IEnumerator ShowInputMessage(string message, MapInputWindow.Type type, Action<TMPro.TMP_InputField> onInput)
	{
		HideMessage();
		yield return InputWindow.Show(message, type, onInput);
	}

    public IEnumerator ShowInputMessage(string message, MapInputWindow.Type type, Action<TMPro.TMP_InputField> onInput, int characterLimitMin, int characterLimitMax, bool checkProhibitedWord = false)
    {
        HideMessage();
        yield return InputWindow.Show(message, type, onInput, characterLimitMin, characterLimitMax, checkProhibitedWord);
    }

	public void HideInputMessage()
	{
		InputWindow.Hide();
	}

	public IEnumerator ShowTextDialog(DesignDialogType type, string message)
	{
		yield return DialogManager.ShowMessage(type, message);
	}

	public IEnumerator ShowPictureDialog(DesignDialogType type, string imageFile)
	{
		yield return DialogManager.ShowPicture(type, imageFile);
	}

	/// <summary>
	/// バトル攻防モニターウィンドウメッセージ表示
	/// </summary>
	/// <param name="isWait">true/メッセージ表示があるまで待つ, false/待たない</param>
	public IEnumerator ShowBattleMonitorMessage(
		string message, string characterName, int charaId,
		Vector2 offset, float scale = 1.0f,
		bool isWait = true, float speed = MapMessageTextBase.DefaultMessageSpeed, bool isPlaySe = false)
	{
		// With isWait false, the coroutine is started on this behaviour and the method returns at
		// once. The battle message keeps running after the caller moves on, but it stops if this
		// GameObject is deactivated or destroyed.
		if (isWait)
		{
			yield return BattleMonitorWindow.ShowMessage(message, characterName, charaId, offset, scale, speed, isPlaySe);
		}
		else
		{
			StartCoroutine(BattleMonitorWindow.ShowMessage(message, characterName, charaId, offset, scale, speed, isPlaySe));
		}
	}

	public void HideBattleMonitorMessage()
	{
		BattleMonitorWindow.HideMessage();
	}

	/// <summary>
	/// Starts the hides without waiting and leaves the battle monitor and dialogs untouched.
	/// WaitForDisable waits for the same four hides.
	/// </summary>
	public void DisActive()
	{
		HideMessage();
		HideMonitorMessage(MonitorWindowPosition.Top);
		HideMonitorMessage(MonitorWindowPosition.Bottom);
		HideInputMessage();
	}

	public IEnumerator WaitForDisable()
	{
		yield return this.StartCoroutineZip(
			MessageWindow.WaitForHideMessage(),
			MonitorWindow.WaitForHidemessage(MonitorWindowPosition.Top),
			MonitorWindow.WaitForHidemessage(MonitorWindowPosition.Bottom),
			InputWindow.WaitForHide());
	}
}
