using UnityEngine;

/// <summary>
/// Vote and total selection count answers differently.
/// </summary>
public enum MapActionQuizType
{
	Vote		= 0,	// 同率なら同様.
	TotalSelect	= 1,	// 合計回答.
}
