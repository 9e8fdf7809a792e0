/*
 * Abstract typewriter text. ShowMessage reveals a rich-text message one character at a time, then
 * waits until IsFinished is set or exitPredicate returns true. A per-frame tap observer, active
 * only while unfinished, completes the reveal on the first tap and raises Finished on a later one.
 * The subclass listeners on Finished decide whether IsFinished is set. Start creates both events,
 * so it must run before ShowMessage.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UniRx;
using UniRx.Triggers;

public abstract class MapMessageTextBase : MonoBehaviour
{
	public const float DefaultMessageSpeed = 0.01f; // デフォルトの文字表示速度
	private const float LineFeedSpeedCoef = 5f;    // 改行の文字送り速度の係数
	private string message_ = null;
	private bool isMessageUpdate = false;

	protected bool IsFinished { get; set; }

	public UnityEvent FinishedMessageUpdate { get; private set; }
	public UnityEvent Finished { get; private set; }

	void Start()
	{
		FinishedMessageUpdate = new UnityEvent();
		Finished = new UnityEvent();
		IsFinished = true;

		// DistinctUntilChanged keeps only changes of the per-frame press flag, so presses on
		// consecutive frames count as one tap.
		this
			.UpdateAsObservable()
			.Where(_ => !IsFinished)
			.Select(_ => Input.GetMouseButtonDown(0) || Input.anyKeyDown)
			.DistinctUntilChanged()
			.Where(isTap => isTap)
			.Subscribe(_ => OnTapAction());

		OnStart();
	}

	protected abstract void OnStart();

	public IEnumerator ShowMessage(string message, float speed, Func<bool> exitPredicate = null)
	{
		var drawMessageNum = 0;
		var currentSec = 0f;
		IsFinished = false;
		isMessageUpdate = true;
		message_ = message;
		SetText(string.Empty);
		if (message.IsNullOrEmpty())
		{
			isMessageUpdate = false;
			FinishedMessageUpdate.Invoke();
			yield return new WaitWhile(()=>!IsFinished &&  ( exitPredicate == null || !exitPredicate()));
			yield break;
		}

		var richText = new MapRichText(message);
		var messageSpeed = NextMessageSpeed(richText, 0, speed);
		// At most one character is revealed per frame. With speed 0.01 and frames of about 0.0167
		// s, every frame passes the threshold and reveals exactly one character.
		yield return new WaitWhile(() =>
		{
			if (isMessageUpdate)
			{
				currentSec += Time.unscaledDeltaTime;
				if (currentSec > messageSpeed)
				{
					drawMessageNum++;
					SetText(richText.SubString(0, drawMessageNum));
					if (drawMessageNum == richText.Length)
					{
						isMessageUpdate = false;
						FinishedMessageUpdate.Invoke();
					}
					else
					{
						currentSec = 0f;
						messageSpeed = NextMessageSpeed(richText, drawMessageNum, speed);
					}
				}
			}

			return !IsFinished && (exitPredicate == null || !exitPredicate());
		});
	}

	void OnTapAction()
	{
		if (TopDialogManager.IsShowing())
		{
			return;
		}

		if (SingletonBehaviour<MultiChatLogs>.IsValid && SingletonBehaviour<MultiChatLogs>.Instance.IsOpen)
		{
			return;
		}

		if (isMessageUpdate)
		{
			isMessageUpdate = false;
			SetText(message_);
			FinishedMessageUpdate.Invoke();
		}
		else
		{
			Finished.Invoke();
		}
	}

	float NextMessageSpeed(MapRichText richText, int drawMessageNum, float speed)
	{
		float defaultMessageSpeed = Time.deltaTime; // 60FPSが基準なので

		// The delay is chosen for the next character to reveal. A line feed waits five frame
		// times, about 0.083 s at 60 FPS, whatever speed was given.
		return (richText[drawMessageNum].Equals('\n')) ? defaultMessageSpeed * LineFeedSpeedCoef : speed;
	}

	public abstract void HideMessage();
	public abstract IEnumerator WaitForHideMessage();

	protected abstract void SetText(string message);

}
