/*
 * OK dialog that activates its instantiated animator, shows a character's full image, waits for
 * open then a tap to close, and deactivates the animator again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GraceGetGraceDialog : OKDialog
{
	/// <summary>
	/// The image is looked up by path under this transform and cached by the finder.
	/// </summary>
	CachedComponentFinder<Image> cachedCharaImage_ = new CachedComponentFinder<Image>("PerformanceGraceMax/PosChara/Chara");

	Image CharaImage
	{
		get
		{
			return cachedCharaImage_.GetComponent(transform);
		}
	}

	protected override Animator CreateAnimator()
	{
		return ResourceLoader.LoadAndInstantiate<Animator>("UI/Grace/PerformanceGraceMax", ResourceLoader.DataFolder.Root, transform);
	}

	public IEnumerator WaitForGraceAnimation(int yaorozuId)
	{
		SetAnimatorActive(true);
		CharaImage.sprite = CharaIconUtility.LoadCharaImage(yaorozuId);
		yield return WaitForOpen2CloseByTap(0.5f);
		SetAnimatorActive(false);
	}
}
