/*
 * Ticket icons pair an item sprite in Normal/IconMask/Icon with a frame sprite in Normal/Frame.
 * Both loaders read fixed Item paths under IconSprite, and a static ImageBundle lazily caches the
 * two Images of the prefab.
 */
using starling;

using UnityEngine;
using UnityEngine.UI;

public static class WarTicketIconUtility
{
	/// <summary>
	/// 出陣チケットアイコンのprefab
	/// </summary>
	public static GameObject IconPrefab
	{
		get
		{
			return ResourceLoader.Load<GameObject>(
				"UI/_Common/Icon/TicketBattleFrameIcon", ResourceLoader.DataFolder.Root);
		}
	}

	public static void SetIcon(Transform root, Sprite charaIcon, Sprite frameIcon)
	{
		// A null charaIcon keeps the current icon sprite, while the frame is overwritten even with
		// null.
		if (charaIcon != null)
		{
			var itemImage = IconUtility.GetIconComponentBase(root);
			itemImage.sprite = charaIcon;
		}

		var frameImage = IconUtility.GetFrameComponentBase(root);
		frameImage.sprite = frameIcon;
	}

	/// <summary>
	/// 必要な要素 or 所持してる要素を取得
	/// </summary>
	/// <param name="root"></param>
	/// <param name="iconImage"></param>
	/// <param name="frameImage"></param>
	public static bool GetAllComponents(Transform root, out Image iconImage, out Image frameImage)
	{
		iconImage = IconUtility.GetIconComponentBase(root);
		frameImage = IconUtility.GetFrameComponentBase(root);
		// Both out values are set before returning; UnityEngine.Object's implicit bool makes the
		// result false when either Image is missing or destroyed.
		return iconImage && frameImage;
	}

	/// <summary>
	/// 出陣チケット用のフレームSpriteをロード
	/// </summary>
	/// <returns></returns>
	public static Sprite LoadFrameSprite()
	{
		// Frame and ticket sprites share the "Item/IconItemTicketBattle" stem; the frame adds
		// "Frame".
		return ResourceLoader.Load<Sprite>("Item/IconItemTicketBattleFrame", ResourceLoader.DataFolder.IconSprite);
	}

	public static Sprite LoadTicketSprite()
	{
		return ResourceLoader.Load<Sprite>("Item/IconItemTicketBattle", ResourceLoader.DataFolder.IconSprite);
	}

	static ImageBundle imageBundle_ = null;

	public static ImageBundle GetPrefabImageBundle()
	{
		if (imageBundle_ == null)
		{
			imageBundle_ = new ImageBundle(IconPrefab.transform);
		}
		return imageBundle_;
	}

	public class ImageBundle
	{
		public readonly Image itemImage_;
		public readonly Image frameImage_;

		public ImageBundle(Transform root)
		{
			itemImage_ = IconUtility.GetIconComponentBase(root);
			frameImage_ = IconUtility.GetFrameComponentBase(root);
		}
	}
}
