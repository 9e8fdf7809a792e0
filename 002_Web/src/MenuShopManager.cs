/*
 * MonoBehaviour that picks and hosts one shop page. In Awake it reads the DeliverParam that
 * MenuManager delivered, with the type defaulting to SpiritBall. It loads the spirit ball cost
 * list and builds the matching MenuShopBase subclass, giving it MilestoneCallback as its back
 * action. Both fades go to that page, and Start runs the fade-in itself only when no MenuManager
 * instance exists.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

//! ショップシーン管理クラス
public class MenuShopManager : MonoBehaviour
{
	//! ショップメニュータイプ
	public enum Type
	{
		SpiritBall,
		BoxExpond,
		PresentItem,
		BeginnerPack,
	}

	//! 初期化に渡されるパラメータ用のクラス
	public class DeliverParam
	{
		//! 男気回復で使用(ショップメニュータイプ)
		public DeliverParam(Type typeId) { TypeId = typeId; ProductList = null; }
		public Type TypeId { get; private set; }
		/// <summary>
		/// This stays null until SetProductList is called. The SpiritBall, PresentItem and
		/// BeginnerPack pages read its products and birthday flag in Awake.
		/// </summary>
		public Web.ResponseShopGetProductList ProductList { get; private set; }

		//! 商品リストを設定
		public void SetProductList(Web.ResponseShopGetProductList productList) { ProductList = productList; }
	}

	//! ショップタイプ
	private Type typeId_;

	//! ショップベース
	private MenuShopBase shopBase_;

	//! スピリットボール課金ボタン、箱拡張ボタン各情報がリストに
	List<SpiritBallCostMasterData> costList_;

	private void Awake()
	{
		// Deliveryインスタンスが切り替え時にクラス型で送られてくるのでクラス型で受け取り、パラによってショップベース処理生成
		// Deliveryがない場合は男気回復型屋号
		typeId_ = Type.SpiritBall;

		// インスタンスはパラメータ
		var delivery = SingletonBehaviour<MenuManager>.Instance.DeliverObject as DeliverParam;
		// A missing delivery, or one of another type, leaves typeId_ at SpiritBall.
		if (delivery != null)
		{
			typeId_ = delivery.TypeId;
		}

		// spiritball_cost.json データ
		costList_ = SpiritBallCostMasterDataBundle.Load();

		// BoxExpond is the only type built from costList_ alone; the other three also read
		// delivery.ProductList. Only SpiritBall and BoxExpond send a telemetry scene record.
		switch (typeId_)
		{
			case Type.SpiritBall:
				Telemetry.SceneRecord.Send(Telemetry.SceneRecord.Type.MenuSpiritBallShop);
				shopBase_ = new MenuShopSpiritBall(transform, MilestoneCallback, delivery.ProductList.products, delivery.ProductList.is_birthday_registered);
				break;
			case Type.BoxExpond:
				Telemetry.SceneRecord.Send(Telemetry.SceneRecord.Type.MenuBoxExtendShop);
				shopBase_ = new MenuShopBoxExpand(transform, costList_, MilestoneCallback);
				break;
			case Type.PresentItem:
				shopBase_ = new MenuShopPresentItem(transform, delivery.ProductList.products, costList_, MilestoneCallback);
				break;
			case Type.BeginnerPack:
				shopBase_ = new MenuShopBeginnersPack(transform, MilestoneCallback, delivery.ProductList.products, delivery.ProductList.is_birthday_registered);
				break;
		}
	}

	/// <summary>
	/// With a MenuManager present, Start only shows its header/footer and does not start the fade
	/// itself.
	/// </summary>
	private void Start()
	{
		// (SINGLE)
		if (SingletonBehaviour<MenuManager>.Instance == null)
		{
			StartCoroutine(shopBase_.FadeIn());
		}
		else
		{
			SingletonBehaviour<MenuManager>.Instance.HeaderFooter.SetActive(true);
		}
	}

	private void Update()
	{
	}

	//! マイルストーンのコールバック
	void MilestoneCallback()
	{
		// All four pages receive this as their back action, so leaving any of them returns to
		// Home.
		MenuManager.LoadStart(MenuManager.Scene.Home);
	}

	public System.Collections.IEnumerator FadeIn()
	{
		yield return shopBase_.FadeIn();
	}

	public System.Collections.IEnumerator FadeOut()
	{
		yield return shopBase_.FadeOut();
	}
}
