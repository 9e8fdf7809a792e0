/*
 * Base component for quest-list layouts. SetRootObject stores the root and wraps its Animator when
 * it has one. SetActive then plays the in/out animation, or without an Animator toggles the root
 * directly. Derived layouts use the two helpers to start the preparation or sally scene.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public abstract class MenuQuestStageLayoutBase : MonoBehaviour
{
	public GameObject RootObject {
		get { return this.root_; }
	}
	public MenuInOutAnimator Animator {
		get; private set;
	}
	private GameObject		root_ = null;


	public virtual void SetActive ( bool isActive )
	{
		if ( this.Animator == null ) {
			this.root_.SetActive ( isActive );
		} else {
			if ( isActive ) {
				this.Animator.In ();
			} else {
				this.Animator.Out ();
			}
		}
	}

	public void SetRootObject ( GameObject root )
	{
		this.root_ = root;
		this.Animator = null;
		Animator animator = this.root_.GetComponent<Animator> ();
		if ( animator != null ) {
			this.Animator = new MenuInOutAnimator ( animator );
		}
	}

	protected void LoadPreparationScene ()
	{
		AudioManager.PlaySe ( "SOk" );

		MenuManager.LoadStart ( MenuManager.Scene.Preparation );
	}

	protected void LoadSallyScene ()
	{
		MenuManager.LoadStart ( MenuManager.Scene.Sally );
	}

} // class MenuQuestStageLayoutBase
