using UnityEngine;

/// <summary>
/// On-screen chat keyboard state and area.
/// </summary>
interface IMultiChatKeyboard
{
	bool IsShow();
	Rect Area();
}
