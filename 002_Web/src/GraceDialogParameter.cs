/*
 * Asset of tuning values for the likability dialog: text gradients chosen by whether a bonus
 * applies, and the slider rise time used to build an easing curve. Load reads it from the
 * MapParameter resource folder.
 */
using UnityEngine;
using TMPro;

public class GraceDialogParameter : ScriptableObject
{
	[SerializeField]
	private VertexGradient normalGradation_ = default;

	[SerializeField]
	private VertexGradient bonusGradation_ = default;

	[SerializeField]
	private VertexGradient bonusGradationGetItem_ = default;

	[SerializeField]
	private float sliderRiseSeconds_ = 1.0f;

	public VertexGradient GetValueTextGradation(bool hasBonus)
	{
		return hasBonus ? bonusGradation_ : normalGradation_;
	}

	public VertexGradient GetValueTextGradationGetItem(bool hasBonus)
	{
		return hasBonus ? bonusGradationGetItem_ : normalGradation_;
	}

	/// <summary>
	/// The curve eases from startLikeRate at time 0 to endLikeRate at SliderRiseSecons; for
	/// example, 0.4 to 0.9 over the default 1 second.
	/// </summary>
	public AnimationCurve CreateSliderCurve(float startLikeRate, float endLikeRate)
	{
		return AnimationCurve.EaseInOut(0f, startLikeRate, SliderRiseSecons, endLikeRate);
	}

	public float SliderRiseSecons { get { return sliderRiseSeconds_; } }

	public static GraceDialogParameter Load()
	{
		return ResourceLoader.Load<GraceDialogParameter>("GraceDialogParameter", ResourceLoader.DataFolder.MapParameter);
	}
}
