/*
 * Emits one event each time three or more fingers stay on the screen for three seconds. Dropping
 * below three fingers resets the timer, so holding on does not repeat the event.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 3本指でタップしていると Push がくる
/// </summary>
public class DebugTouchObservable : MonoBehaviour
{
	private float elapsedTime_;

	Subject<Unit> onDebugTouch_ = new Subject<Unit>();

	/// <summary>
	/// Push を返してくれる
	/// </summary>
	/// <returns></returns>
	public IObservable<Unit> OnDebugTouchObservable()
	{
		// Publish().RefCount() lets all observers share one subscription to the subject.
		return onDebugTouch_.AsObservable().Publish().RefCount();
	}

	private void Update()
	{
		if ( Input.touchCount < 3 )
		{
			elapsedTime_ = 0f;
			return;
		}

		float pushTime = 3f;
		// Fires only on the frame that crosses the threshold. For example, with 2.99 elapsed and a
		// 0.02 step, 2.99 < 3 and 3.01 >= 3, so it fires once. Unscaled time keeps this
		// independent of Time.timeScale.
		if ( elapsedTime_ < pushTime && elapsedTime_ + Time.unscaledDeltaTime >= pushTime )
		{
			onDebugTouch_.OnNext( Unit.Default );
		}
		elapsedTime_ += Time.unscaledDeltaTime;
	}
}
