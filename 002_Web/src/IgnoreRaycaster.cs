/*
 * A UI raycast filter that rejects every hit, so this graphic never blocks clicks, yet it raises a
 * serialized event on left-button release.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;





public class IgnoreRaycaster : MonoBehaviour, ICanvasRaycastFilter {


	[Serializable]
	public class MouseUpEvent : UnityEvent {}


	[SerializeField]
	private MouseUpEvent		onMouseUp_	= default;



	// イベント
	public MouseUpEvent OnMouseUp {
		get { return onMouseUp_; }
	}


	// ICanvasRaycastFilter から
	public bool IsRaycastLocationValid( Vector2 sp, Camera eventCamera ) {

		// Runs only when the UI asks this filter about a point, so the event fires only on frames
		// when such a check happens.
		if ( Input.GetMouseButtonUp( 0 ) && onMouseUp_ != null ) {
			OnMouseUp.Invoke();
		}

		return false;
	}


}
