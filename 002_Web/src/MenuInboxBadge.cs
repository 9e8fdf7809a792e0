/*
 * Shows a count on a badge and hides the badge at zero or below; it starts hidden, since the
 * constructor sets zero.
 */
using TMPro;
using UnityEngine;

// 受信箱の未読数バッジ
public class MenuInboxBadge
{
	private GameObject root_ = null;
	private TextMeshProUGUI numText_ = null;

	public MenuInboxBadge(Transform badgeRoot)
	{
		root_ = badgeRoot.gameObject;
		numText_ = badgeRoot.GetComponentInChildren<TextMeshProUGUI>(true);
		Set(0);
	}

	// 件数を表示する（0件なら隠す）
	public void Set(int count)
	{
		root_.SetActive(count > 0);
		if (numText_ != null)
		{
			numText_.text = count.ToString();
		}
	}
}
