/*
 * Tints a main SpriteRenderer and any extra ones with the color for each button state. Every
 * transition method writes a single color through SpritesColor, so all targets receive the same
 * value. Colors and targets are read through virtual properties that subclasses can override.
 */
using System;
using UnityEngine.EventSystems;
using UnityEngine;

[Serializable]
public class Sprite2DButtonColorTransition : Sprite2DButtonTransition {
	[SerializeField]
	private SpriteRenderer targetGraphic_;

	[SerializeField]
	private SpriteRenderer[] additionalTargetGraphics_;
	
	[SerializeField]
	private Color clicked_ = Color.white;

	[SerializeField]
	private Color highlighted_ = Color.white;

	[SerializeField]
	private Color normal_ = Color.white;

    [SerializeField]
    protected Color disabled_ = Color.gray;

	protected virtual Color Clicked { get { return clicked_; } }
	protected virtual Color Highlighted { get { return highlighted_; } }
	protected virtual Color Normal { get { return normal_; } }
	protected virtual Color Disabled { get { return disabled_; } }
	protected virtual SpriteRenderer TargetGraphic { get { return targetGraphic_; } set { targetGraphic_ = value; } }
	protected virtual SpriteRenderer[] AdditionalTargetGraphics { get { return additionalTargetGraphics_; } set { additionalTargetGraphics_ = value; } }
	protected Color SpritesColor {
		set {
			// A missing main target is skipped, and the extra renderers are still tinted.
			if(TargetGraphic != null) {
				TargetGraphic.color = value;
			}
			foreach(var g in AdditionalTargetGraphics.SelfOrEmpty()) {
				g.color = value;
			}
		}
	}
	
	
	public void OnButtonDisableTransit() {
		SpritesColor = Disabled;
	}
	
	public void OnButtonNormal() {
		SpritesColor = Normal;
	}

	public void OnPointerClickTransit() {
		SpritesColor = Clicked;
	}
	public void OnPointerEnterTransit() {
		SpritesColor = Highlighted;
	}
	public void OnPointerExitTransit() {
		// Leaving the pointer restores the same color as OnButtonNormal.
		SpritesColor = Normal;
	}
}
