/*
 * Wraps one character icon instance. It finds the icon and frame images lazily through cached path
 * lookups under the instance. It keeps the button and an optional highlight animator. Icon
 * replacement and interactivity go to the shared CharaIconUtility helpers.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharaIconController
{
	private GameObject parent_;

	/// <summary>
	/// Paths are relative to parent_, so every lookup needs the instance given to the constructor.
	/// </summary>
	private CachedComponentFinder<Image> cachedIcon_ = new CachedComponentFinder<Image>("Normal/IconMask/Icon");

	private CachedComponentFinder<Image> cachedFrame_ = new CachedComponentFinder<Image>("Normal/Frame");

	public Image Icon
	{
		get
		{
			return cachedIcon_.GetComponent(parent_.transform);
		}
	}

	public Image Frame
	{
		get
		{
			return cachedFrame_.GetComponent(parent_.transform);
		}
	}

	public ExButton IconButton { get; private set; }

	public Animator HighlightIcon { get; private set; }

	public bool IsHighlighted
	{
		get
		{
			// With no highlight object this always reports false.
			return HighlightIcon ? HighlightIcon.gameObject.activeSelf : false;
		}
		set
		{
			if ((bool)HighlightIcon)
			{
				HighlightIcon.gameObject.SetActive(value);
				if (value)
				{
					// The In animation is triggered only when turning the highlight on; turning it
					// off just hides the object.
					HighlightIcon.SetTrigger("In");
				}
			}
		}
	}

	public CharaIconController(GameObject instance, GameObject highlightIcon = null)
	{
		parent_ = instance;
		IconButton = instance.GetComponent<ExButton>();
		if ((bool)highlightIcon)
		{
			HighlightIcon = highlightIcon.GetComponent<Animator>();
			// Keeps the highlight overlay from swallowing clicks meant for the icon button below
			// it.
			HighlightIcon.GetComponent<Image>().raycastTarget = false;
		}
	}

	public void SetInteractableWithoutDisabled(bool enable)
	{
		CharaIconUtility.SetInteractableWithoutDisabled(parent_.transform, enable);
	}

	public void ReplaceIcon(int yaorozuId, Element elem, RarityValue.Type rare)
	{
		CharaIconUtility.SetIcon(parent_.transform, yaorozuId, elem, rare);
	}

	public void ReplaceIcon(CharacterMasterData chara)
	{
		// Takes id, element and rarity from the master data.
		ReplaceIcon(chara.id_, chara.element_, chara.rarity_);
	}
}
