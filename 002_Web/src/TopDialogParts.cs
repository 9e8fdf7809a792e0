/*
 * TopDialogParts is the common shape of a dialog body: show/hide plus width and height queries,
 * implemented by TopDialogMessage and TopDialogPicture. TopDialogPicture is a swipeable image
 * pager built from two copies of the image plate prefab that trade the FrontPlate and BackPlate
 * roles. SetPicture loads the sprites and resets to the first page. Update must then run every
 * frame: it slides the plates with MenuHorizontalMove and shows the neighbouring image on the back
 * plate while dragging. After release it swaps the plates to commit the page or hides the back
 * plate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using starling;
using System.Linq;

public abstract class TopDialogParts
{
	public abstract void SetActive(bool active);
	public abstract float GetWidth();
	public abstract float GetHeight();
}

public class TopDialogPicture : TopDialogParts
{
	private readonly CachedGameObject PicturePrefabs = new CachedGameObject("UI/Dialog/Parts/DialogCommonImagePlate");
	private readonly CachedGameObject PageIconPrefabs = new CachedGameObject("UI/_Common/PageControl");

	private CachedComponentFinder<MenuSwipeComponent> swipe_ = new CachedComponentFinder<MenuSwipeComponent>("ContentSpace");
	private CachedComponentFinder<Transform> page_ = new CachedComponentFinder<Transform>("ContentSpace/Page");
	private CachedComponentFinder<Transform> pageLayout_ = new CachedComponentFinder<Transform>("PageControl/Layout");
	private CachedComponentFinder<Transform> rightPageArrow_ = new CachedComponentFinder<Transform>("PageArrow/Right");
	private CachedComponentFinder<Transform> leftPageArrow_ = new CachedComponentFinder<Transform>("PageArrow/Left");

	private MenuPageSymbol pageControl_;
	private MenuHorizontalMove horizontalMove_;
	private List<Sprite> imageList_ = new List<Sprite>();
	private int currentPageIndex_;
	/// <summary>
	/// Equals currentPageIndex_ except while a drag has loaded a neighbouring image into BackPlate.
	/// </summary>
	private int nextPageIndex_;

	private MenuSwipeComponent Swipe
	{
		get { return swipe_.GetOrAddComponent(Root); }
	}

	private Transform Page
	{
		get { return page_.GetComponent(Root); }
	}

	private Transform PageLayout
	{
		// Page is found under Root, while the layout and both arrows are found under Page.
		get { return pageLayout_.GetComponent(Page); }
	}

	private Transform RightPageArrow
	{
		get { return rightPageArrow_.GetComponent(Page); }
	}

	private Transform LeftPageArrow
	{
		get { return leftPageArrow_.GetComponent(Page); }
	}
	private GameObject FrontPlate { get; set; }
	private GameObject BackPlate { get; set; }
	private Transform Root { get; set; }

	public bool IsLastPage
	{
		// With no images this compares against -1, so it is false.
		get { return currentPageIndex_ == imageList_.Count - 1; }
	}

	public TopDialogPicture(Transform parent, Transform root, float moveSecond)
	{
		Root = root;
		FrontPlate = GameObject.Instantiate(PicturePrefabs.I, parent, false) as GameObject;
		BackPlate = GameObject.Instantiate(PicturePrefabs.I, parent, false) as GameObject;

		FrontPlate.name = "FrontPlate";
		BackPlate.name = "BackPlate";

		pageControl_ = new MenuPageSymbol();

		// One page icon per child of PageLayout is created once here; SetPicture later only
		// toggles which ones are visible.
		for (int i = 0; i < PageLayout.childCount; i++)
		{
			Transform page = PageLayout.GetChild(i);
			pageControl_.Add(page, PageIconPrefabs.I);
		}
		// The slide distance is the width of the swipe area's rect at construction time.
		horizontalMove_ = new MenuHorizontalMove(Vector3.zero, Swipe.transform.GetComponent<RectTransform>().rect.width, moveSecond);
	}

	public void SetPicture(List<string> imageNameList)
	{
		imageList_.Clear();
		currentPageIndex_ = 0;
		nextPageIndex_ = currentPageIndex_;
		Swipe.ClearRate();

		foreach (string imageName in imageNameList)
		{
			// Null or empty names are skipped, as are names whose sprite fails to load, so
			// imageList_ can be shorter than imageNameList. Example: three names with one empty
			// and one missing leave a single image, and the page control is hidden.
			if (imageName == null || imageName.Equals(string.Empty))
			{
				continue;
			}

			Sprite image = ResourceLoader.Load<Sprite>("UI/Dialog/Textures/DialogCommon/" + imageName, ResourceLoader.DataFolder.Root);
			if (image != null)
			{
				imageList_.Add(image);
			}
		}

		if (imageList_.Count > 0)
		{
			SetPlate(FrontPlate.GetComponentInChildren<Image>(), imageList_[0]);
			// Only the first image is shown; the back plate stays hidden until a drag needs it.
			BackPlate.SetActive(false);
		}

		// ページコントロールの設定
		Page.gameObject.SetActive(imageList_.Count > 1);
		UpdatePageObjects();

		// ページ数分のオブジェクトを用意する
		for (int i = 0; i < PageLayout.childCount; i++)
		{
			Transform page = PageLayout.GetChild(i);
			// Icons beyond the image count are hidden. Example: five icons and three images show
			// icons 0 to 2.
			page.gameObject.SetActive(i < imageList_.Count);
		}
	}

	public void Update()
	{
		// Blocks swiping past either end: on the first page positive rates become 0, and on the
		// last page negative rates become 0. With one image both apply, so signX is always 0.
		float signX = Swipe.Rate.x;
		if (currentPageIndex_ == 0)
		{
			signX = Mathf.Min(0, signX);
		}
		if (currentPageIndex_ == imageList_.Count - 1)
		{
			signX = Mathf.Max(0, signX);
		}

		if (Swipe.IsDragOn)
		{
			horizontalMove_.SetPosition(signX);

			int nextIndex = currentPageIndex_;
			// A positive Sign targets the previous page and anything else targets the next one,
			// clamped to the valid range.
			nextIndex += horizontalMove_.Sign > 0 ? -1 : 1;
			nextIndex = Mathf.Clamp(nextIndex, 0, imageList_.Count - 1);
			// The back plate sprite is reloaded only when the target page changes, and swiping
			// stays disabled until that move is resolved after release.
			if (nextPageIndex_ != nextIndex)
			{
				nextPageIndex_ = nextIndex;
				SetPlate(BackPlate.GetComponentInChildren<Image>(), imageList_[nextIndex]);
				Swipe.IsEnable = false;
			}
			BackPlate.SetActive(true);
		}
		else
		{
			Swipe.ClearRate();
			// Runs the release movement using the duration of the last drag.
			horizontalMove_.Update(true, Swipe.LastDragSecond);
			if (!horizontalMove_.IsEnable)
			{
				FrontPlate.SetActive(horizontalMove_.IsMoving);
			}
			else if (!Swipe.IsEnable)
			{
				Swipe.IsEnable = true;
				// Runs once per drag that picked a target page, because that drag turned
				// Swipe.IsEnable off. IsSwitch commits the target and swaps the plate references,
				// so the plate now showing it becomes FrontPlate. Otherwise the target is dropped
				// and the back plate is hidden.
				if (horizontalMove_.IsSwitch)
				{
					currentPageIndex_ = nextPageIndex_;
					FrontPlate.SetActive(false);
					GameObject swap = FrontPlate;
					FrontPlate = BackPlate;
					BackPlate = swap;
				}
				else
				{
					nextPageIndex_ = currentPageIndex_;
					BackPlate.SetActive(false);
				}
			}
		}

		// ページ送りアニメ
		FrontPlate.transform.localPosition = new Vector3(horizontalMove_.Position.x, FrontPlate.transform.localPosition.y, FrontPlate.transform.localPosition.z);
		// The back plate sits one Width away from the front plate, on the side it enters from.
		// Example with Width 600: front at -150 puts the back at 450, front at 200 puts it at
		// -400, and front at 0 puts it at 600.
		float x = horizontalMove_.Position.x;
		float absX = Mathf.Abs(x);
		if (x < 0)
		{
			x = horizontalMove_.Width - absX;
		}
		else if (x > 0)
		{
			x = -horizontalMove_.Width + absX;
		}
		else
		{
			x += horizontalMove_.Width;
		}
		BackPlate.transform.localPosition = new Vector3(x, BackPlate.transform.localPosition.y, BackPlate.transform.localPosition.z);

		UpdatePageObjects();
	}

	public override void SetActive(bool active)
	{
		FrontPlate.SetActive(active);
		// 本を開いているときの姿絵の表示はアクティブになるから
		// ページコントロールのアクティブ設定は
		// ここで行っています
		if (!active)
		{
			// Only hiding is done here; SetPicture decides when the page control is shown.
			Page.gameObject.SetActive(active);
		}
	}


	public override float GetWidth()
	{
		RectTransform rectTransform = PicturePrefabs.I.transform as RectTransform;
		return rectTransform.sizeDelta.x;
	}

	public override float GetHeight()
	{
		// The tallest loaded sprite; Unity's Mathf.Max returns 0 for an empty array.
		return Mathf.Max(imageList_.Select(image => image.rect.height).ToArray());
	}

	private void SetPlate(Image plateImage, Sprite sprite)
	{
		plateImage.sprite = sprite;
		// Keeps the plate's width and matches its height to the sprite's rect height.
		plateImage.rectTransform.sizeDelta = new Vector2(plateImage.rectTransform.sizeDelta.x, sprite.rect.height);
	}

	/// <summary>
	/// ページオブジェクトの表示を更新する
	/// </summary>
	private void UpdatePageObjects()
	{
		pageControl_.Update(currentPageIndex_);
		// Arrows appear only where a neighbouring page exists.
		LeftPageArrow.gameObject.SetActive(currentPageIndex_ > 0);
		RightPageArrow.gameObject.SetActive(currentPageIndex_ < imageList_.Count - 1);
	}
}
