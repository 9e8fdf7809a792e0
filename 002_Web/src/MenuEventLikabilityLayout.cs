/*
 * Shows one event's collected and total counts and fills a fixed set of unit images for the
 * likability display. The constructor binds each unit Transform to an Impl and hides its image
 * with a clear color. Setup stores the event and starts SetupCoroutine on a coroutine component
 * added to the root. The coroutine waits for the collect manager, chooses a tint for each unit
 * from its grace rate and starts async image loads. It then waits for every load before assigning
 * all sprites and colors in one pass.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// イベント内好感度レイアウト設定
/// </summary>
public class MenuEventLikabilityLayout
{
	/// <summary>
	/// 表示ユニットオブジェクト
	/// </summary>
	private class Impl
	{
		/// <summary>オブジェクト</summary>
		public readonly GameObject object_;

		/// <summary>妖怪画像表示</summary>
		public readonly Image image_;

		/// <summary>色情報入力</summary>
		public Color color_;

		/// <summary>
		/// color_ holds the tint chosen in SetupCoroutine until the sprite is ready; the Image
		/// itself stays clear until then.
		/// </summary>
		public Impl(Transform root) 
		{
			object_ = root.gameObject;
			image_ = object_.GetComponent<Image>();
			color_ = Color.clear;
		}
	}

	/// <summary>レイアウトオブジェクト</summary>
	private GameObject rootObject_;

	/// <summary>表示ユニット</summary>
	private Impl[] impls_;

	/// <summary>イベント情報</summary>
	private MenuEventData eventData_;

	/// <summary>取得数表示</summary>
	private readonly TextMeshProUGUI numText_;

	/// <summary>総数表示</summary>
	private readonly TextMeshProUGUI sumText_;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="rootObject">レイアウトオブジェクト</param>
	/// <param name="units">表示ユニット</param>
	public MenuEventLikabilityLayout(GameObject rootObject, Transform[] units)
	{
		rootObject_ = rootObject;
		numText_ = rootObject_.transform.Find("GraceVal").GetComponent<TextMeshProUGUI>();
		sumText_ = numText_.transform.Find("GraceValMax").GetComponent<TextMeshProUGUI>();

		numText_.text = string.Empty;
		sumText_.text = string.Empty;

		//配列の初期化
		impls_ = new Impl[units.Length];
		for(int i =0; i < units.Length; ++i)
		{
			impls_[i] = new Impl(units[i]);
			impls_[i].image_.color = Color.clear;
		}
	}

	/// <summary>
	/// セットアップ
	/// </summary>
	/// <param name="eventData">イベント情報</param>
	public void Setup(MenuEventData eventData)
	{
		eventData_ = eventData;
		numText_.text = string.Empty;
		sumText_.text = string.Empty;

		// Each Setup call adds another MenuCoroutineComponent to the root object.
		MenuCoroutineComponent coroutine = rootObject_.AddComponent<MenuCoroutineComponent>();
		coroutine.SetCoroutine(new MenuCoroutineFunc(SetupCoroutine));
	}

	/// <summary>
	/// セットアップ(コルーチン)
	/// </summary>
	/// <returns></returns>
	private IEnumerator SetupCoroutine()
	{
		if(!MenuResidentData.CollectManager.IsSetup)
		{
			yield return new WaitUntil(()=>MenuResidentData.CollectManager.IsSetup);
		}

		var collectInfo = MenuResidentData.CollectManager.GetInfo(eventData_.MasterData.id_);

		var images = new MenuImageHolderData[impls_.Length];

		for (var i = 0; i < impls_.Length; ++i)
		{
			// Units beyond the number of collected params are hidden, and params beyond the number
			// of units are not shown.
			var existItem = i < collectInfo.ParamList.Count;
			images[i] = null;
			if (existItem)
			{
				var collectParam = collectInfo.ParamList[i];
				var masterData = collectParam.yaorozuMasterData_;
				images[i] = Singleton<MenuImageManager>.Instance.GetDeformChara(masterData.character_.id_, MenuImageLoadType.Async);

				var yaorozuRate = collectParam.graceRate_;
				// A rate of 1.0 or more gets the bright color, 0 or less gets the silhouette
				// color, and anything in between, such as 0.5, gets the half color.
				if (yaorozuRate >= 1.0f)
				{
					impls_[i].color_ = LikabilityUpDialog.BrightColor;
				}
				else if (yaorozuRate <= 0.0f)
				{
					impls_[i].color_ = LikabilityUpDialog.SilhouetteColor;
				}
				else
				{
					impls_[i].color_ = LikabilityUpDialog.HalfColor;
				}

				impls_[i].object_.SetActive(true);
			}
			else
			{
				impls_[i].object_.SetActive(false);
			}
		}

		numText_.text = collectInfo.NowCount.ToString();
		sumText_.text = collectInfo.MaxCount.ToString();

		foreach (var image in images)
		{
			if ((image == null) || image.IsSetImage)
			{
				continue;
			}
			// Each unfinished image is awaited in turn, so all sprites are applied together in the
			// loop below rather than one by one.
			yield return new WaitUntil(() => image.IsSetImage);
		}

		for (var i = 0; i < impls_.Length; ++i)
		{
			if(images[i] == null)
			{
				continue;
			}

			impls_[i].image_.sprite = images[i].Image;
			impls_[i].image_.color = impls_[i].color_;
		}
	}
}
