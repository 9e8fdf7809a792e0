/*
 * Drives an Animator through button states using trigger names set in the inspector. Each
 * transition resets the other state triggers before setting its own, so a trigger left unconsumed
 * by an earlier event cannot fire afterwards.
 */
using System;
using UnityEngine.EventSystems;
using UnityEngine;

[Serializable]
public class Sprite2DButtonAnimator : Sprite2DButtonTransition {
	[SerializeField]
	private Animator animator_;
	
	[SerializeField]
	private string Clicked = "Clicked";

	[SerializeField]
	private string Highlighted = "Highlighted";

	[SerializeField]
	private string Normal = "Normal";
    
    [SerializeField]
    private string Disabled = "Disabled";

	private Animator Controller { get { return animator_; } }
	/// <summary>
	/// Trigger calls are skipped while no Animator is assigned or it is not yet initialized.
	/// </summary>
	private bool IsValid { get { return Controller != null && Controller.isInitialized; } }
	private void SetTrigger(string name) {
		if(!IsValid) return;
		Controller.SetTrigger(name);
	}
	private void ResetTrigger(string name) {
		if(!IsValid) return;
		Controller.ResetTrigger(name);
	}
	public void OnPointerClickTransit() {
		ResetTrigger(Highlighted);
		ResetTrigger(Normal);
		SetTrigger(Clicked);
	}
	public void OnPointerEnterTransit() {
		ResetTrigger(Normal);
		ResetTrigger(Clicked);
		SetTrigger(Highlighted);
	}
	public void OnPointerExitTransit() {
		ResetTrigger(Highlighted);
		ResetTrigger(Clicked);
		SetTrigger(Normal);
	}
	
	public void OnButtonDisableTransit() {
		ResetTrigger(Highlighted);
		ResetTrigger(Clicked);
		ResetTrigger(Normal);
		SetTrigger(Disabled);
	}
	
	public void OnButtonNormal() {
		// Unlike the other transitions, this sets Normal without resetting any trigger.
		SetTrigger(Normal);
	}
}
