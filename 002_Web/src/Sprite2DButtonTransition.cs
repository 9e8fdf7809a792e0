/*
 * Callbacks a 2D sprite button implements for click, enter, exit, disabled and normal states.
 */
using UnityEngine;

public interface Sprite2DButtonTransition
{
	// クリックされたとき.
	void OnPointerClickTransit();
	
	// 指が領域に入ったとき.
	void OnPointerEnterTransit();
	
	// 指が領域から出たとき.
	void OnPointerExitTransit();	
	
	// ボタンが押せないとき.
	void OnButtonDisableTransit();
	
	void OnButtonNormal();
}
