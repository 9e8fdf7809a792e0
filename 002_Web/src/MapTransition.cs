using UnityEngine;

/// <summary>
/// The slide directions are numbered 3 to 6.
/// </summary>
public enum MapTransition
{
	// 遷移無し.
	None  = 0,
	// Alpha変化によるフェードイン.
	Fade = 1,
	// フェードしながらズームアウト.
	Zoom = 2,
	// 左から右へスライド.
	SlideRight = 3,
	// 右から左へスライド.
	SlideLeft = 4,
	// 上から下へスライド.
	SlideDown = 5,
	// 下から上へスライド.
	SlideUp = 6,
}
