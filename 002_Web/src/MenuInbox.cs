/*
 * Runs the inbox screen. Awake builds one plate per delivered message, marks as new any message
 * whose id is not among the locally stored opened ids, and keeps each message by id. Pressing a
 * plate calls Execute, which records the id as opened and starts OpenMessage. OpenMessage first
 * claims the reward over the web when one is still waiting, then shows the message in an OK
 * dialog. ReceiveReward applies each returned reward and then flags the message as received.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Web;

//! 受信ボックス画面：メッセージ一覧と報酬受け取り
public class MenuInbox : MonoBehaviour
{
	public class DeliverParam
	{
		public DeliverParam(ResponseMessageBoxGetViewableMessageList.Message[] messages)
		{
			// A null array becomes empty, so Awake's loop builds no plates instead of failing.
			Messages = messages ?? new ResponseMessageBoxGetViewableMessageList.Message[] { };
		}

		public ResponseMessageBoxGetViewableMessageList.Message[] Messages { get; private set; }
	}

	private MenuMilestone milestone_;
	private MenuAnimatorObject layout_;
	private Transform listRoot_;
	private List<MenuInboxPlate> plates_ = new List<MenuInboxPlate>();
	/// <summary>
	/// Keyed by message id for Execute; with duplicate ids the last message wins, though a plate is
	/// still made for each.
	/// </summary>
	private Dictionary<int, ResponseMessageBoxGetViewableMessageList.Message> messages_ = new Dictionary<int, ResponseMessageBoxGetViewableMessageList.Message>();

	private starling.CachedGameObject cacheList_ = new starling.CachedGameObject("UI/Inbox/Inbox");
	private starling.CachedGameObject cachePlate_ = new starling.CachedGameObject("UI/Inbox/InboxPlate");

	private void Awake()
	{
		// 届いていなければ空の一覧で作る
		DeliverParam deliverParam = SingletonBehaviour<MenuManager>.Instance.DeliverObject as DeliverParam;
		if (deliverParam == null) {
			deliverParam = new DeliverParam(null);
		}

		milestone_ = new MenuMilestone(transform, this.gameObject.name + "Milestone");
		milestone_.Title.text = MixedTextMasterData.GetValue("MenuTitleInbox");

		layout_ = new MenuAnimatorObject(this.transform, cacheList_.I, "Inbox");
		listRoot_ = layout_.RootObject.transform.Find("List/Scroll View/Viewport/ListLayout");

		var openIds = Singleton<MenuLocalDataUtility>.Instance.GetOpenMessageId();
		foreach (var message in deliverParam.Messages) {
			messages_[message.id] = message;
			var plate = new MenuInboxPlate(listRoot_, cachePlate_.I, message.id);
			// The plate is shown as new when its id is not among the opened ids, and Execute is
			// its press callback.
			plate.Setup(message.title, message.ReceiveDate(), !openIds.Contains(message.id), PlateState(message), message.context, Execute);
			plates_.Add(plate);
		}
	}

	private void Start()
	{
		// MenuManager が無い時だけここでフェードインする
		if (SingletonBehaviour<MenuManager>.Instance == null) {
			StartCoroutine(FadeIn());
		}
		MenuManager.RegisterBackButtonAction(BackButtonCallback);
	}

	private void OnDestroy()
	{
		plates_.ForEach(plate => plate.DestroyObject());
		plates_.Clear();
	}

	public IEnumerator FadeIn()
	{
		milestone_.In();
		layout_.Animator.In();
		// Only the milestone's animator is waited on, until its layer 0 reaches the Show state.
		yield return new WaitWhile(() => { return !milestone_.Animator.IsName(0, "Show"); });
	}

	public IEnumerator FadeOut()
	{
		milestone_.Out();
		layout_.Animator.Out();
		yield return new WaitWhile(() => { return !milestone_.Animator.IsName(0, "Hide"); });
	}

	private static MenuInboxPlate.State PlateState(ResponseMessageBoxGetViewableMessageList.Message message)
	{
		if (!message.has_reward) {
			return MenuInboxPlate.State.None;
		}
		// A reward message whose is_reward_received is 0 is Present (still to claim); any other
		// value counts as Received.
		return message.is_reward_received != 0 ? MenuInboxPlate.State.Received : MenuInboxPlate.State.Present;
	}

	private void BackButtonCallback()
	{
		MenuManager.LoadStart(MenuManager.Scene.Home);
	}

	// プレートを押した：開封を記録し、報酬があれば受け取る
	private void Execute(string message, int id)
	{
		// The stored ids go into a new list, and the id is added and saved only when it is not
		// already there.
		var openIds = new List<int>(Singleton<MenuLocalDataUtility>.Instance.GetOpenMessageId());
		if (!openIds.Contains(id)) {
			openIds.Add(id);
			Singleton<MenuLocalDataUtility>.Instance.SetOpenMessageId(openIds);
		}
		StartCoroutine(OpenMessage(messages_[id]));
	}

	private IEnumerator OpenMessage(ResponseMessageBoxGetViewableMessageList.Message message)
	{
		if (PlateState(message) == MenuInboxPlate.State.Present) {
			yield return ReceiveReward(message);
		}
		yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOk(message.title, message.context);
	}

	//! 報酬を受け取り、所持に反映する
	public static IEnumerator ReceiveReward(ResponseMessageBoxGetViewableMessageList.Message message)
	{
		var webOp = new MenuWebUtility<RequestMessageBoxReceiveMessageReward, ResponseMessageBoxReceiveMessageReward>();
		yield return webOp.ExecuteCoroutine(new RequestMessageBoxReceiveMessageReward { message_id = message.id });
		// On a failed request or a missing response nothing is applied and the flag below stays
		// unset.
		if (webOp.Result != MenuWebUtility<RequestMessageBoxReceiveMessageReward, ResponseMessageBoxReceiveMessageReward>.ResultId.Complete || webOp.Response == null) {
			yield break;
		}
		foreach (var detail in webOp.Response.rewards_detail.SelfOrEmpty().Where(detail => detail.reward != null)) {
			LoadUserData.ApplyReward(detail.reward);
		}
		// Set only after every returned reward has been applied.
		message.is_reward_received = 1;
	}
}
