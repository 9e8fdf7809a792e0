/*
 * Drives a stamp button's flash and stamp animators through four states, and the button can be
 * clicked only in Ready and Issued. SetState drops a request while the Start coroutine runs or
 * when the state is unchanged. SetStateImpl clears the three triggers and then sets the animation
 * for the new state. Entering Start sends a create request for the stored matching master id. On
 * Complete it marks the local matching data, plays Change on both animators in turn, moves to
 * Issued and shows the matched count. Any other result returns to Ready. isDoCoroutine_ is the
 * lock shared by these steps.
 */
using System.Linq;

public class MenuGraceMatchingStampAction
{
	/// <summary>
	/// ステート.
	/// </summary>
	public enum State
	{
		/// <summary>
		/// 不明.
		/// </summary>
		None,

		/// <summary>
		/// 使用可能.
		/// </summary>
		Ready,

		/// <summary>
		/// 使用開始.
		/// </summary>
		Start,

		/// <summary>
		/// 使用完了.
		/// </summary>
		Issued,
	}

	/// <summary>
	/// Flash Animator.
	/// </summary>
	private UnityEngine.Animator flashAnim_;

	/// <summary>
	/// Stamp Animator.
	/// </summary>
	private UnityEngine.Animator stampAnim_;

	/// <summary>
	/// 枚数表示TMP.
	/// </summary>
	private readonly TMPro.TextMeshProUGUI numText_;

	/// <summary>
	/// ボタンのExButton.
	/// </summary>
	private readonly ExButton exButton_;

	/// <summary>
	/// ステート.
	/// </summary>
	private MenuGraceMatchingStampAction.State stateId_;

	/// <summary>
	/// コルーチン中か.
	/// </summary>
	private bool isDoCoroutine_;

	/// <summary>
	/// グレイスマッチングマスタID.
	/// </summary>
	private int matchingMasterId_;

	/// <summary>
	/// Initializes a new instance of the <see cref="MenuGraceMatchingStampAction"/> class.
	/// </summary>
	/// <param name="parent">親オブジェクト.</param>
	public MenuGraceMatchingStampAction(UnityEngine.Transform parent, int matchingMasterId,
										TMPro.TextMeshProUGUI numText, ExButton exButton)
	{
		// Both animators are found by fixed child paths under parent, so the prefab must keep
		// these names.
		flashAnim_ = parent.Find("EffectFlash").GetComponent<UnityEngine.Animator>();
		stampAnim_ = parent.Find("Title/StampIcon").GetComponent<UnityEngine.Animator>();
		numText_ = numText;
		exButton_ = exButton;
		matchingMasterId_ = matchingMasterId;

		isDoCoroutine_ = false;
		// SetStateImpl is called directly because SetState would skip None, which is already the
		// field's default value; this sets After on the flash and Before on the stamp, and
		// disables the button.
		SetStateImpl(MenuGraceMatchingStampAction.State.None);
	}

	/// <summary>
	/// ステート参照.
	/// </summary>
	public MenuGraceMatchingStampAction.State StateId
	{
		get { return stateId_; }
	}

	/// <summary>
	/// ステート変更.
	/// </summary>
	/// <param name="stateId">ステート.</param>
	public void SetState(MenuGraceMatchingStampAction.State stateId)
	{
		// While the request coroutine runs, outside changes are ignored so that only the request
		// result decides the final state.
		if (isDoCoroutine_ == true) {
			return;
		}

		// Asking for the current state again does nothing, so the animations are not restarted.
		if (stateId_ == stateId) {
			return;
		}

		SetStateImpl(stateId);
	}

	/// <summary>
	/// ステートを変更.
	/// </summary>
	/// <param name="stateId">ステート.</param>
	private void SetStateImpl(MenuGraceMatchingStampAction.State stateId)
	{
		// The state and the button's enabled flag are set first, because the switch below reads
		// stateId_.
		SetStateImplWithoutAnim(stateId);

		// Flash/boss_title_stamp_before:アニメーション初期化
		string[] triggerList = new string[] { "Before", "Change", "After" };
		// Clearing every trigger first stops a trigger left over from an earlier state from firing
		// after the new one.
		foreach (string trigger in triggerList) {
			flashAnim_.ResetTrigger(trigger);
			stampAnim_.ResetTrigger(trigger);
		}

		// アニメーションセット
		MenuCoroutineComponent compo = null;
		switch (stateId_) {
		case MenuGraceMatchingStampAction.State.None:
			flashAnim_.SetTrigger("After");
			stampAnim_.SetTrigger("Before");
			break;

		case MenuGraceMatchingStampAction.State.Ready:
			flashAnim_.SetTrigger("Before");
			stampAnim_.SetTrigger("Before");
			break;

		case MenuGraceMatchingStampAction.State.Start:
			// 押下状態でFlash/boss_title_stamp_beforeアニメーション再生
			isDoCoroutine_ = true;
			// This class is not a MonoBehaviour, so the coroutine runs on a component added to the
			// flash animator's GameObject; each entry into Start adds another such component.
			compo = flashAnim_.gameObject.AddComponent<MenuCoroutineComponent>();
			compo.SetCoroutine(new MenuCoroutineFunc(new MenuCoroutineFunc.DelegateFunc(SetStateCoroutine)));
			break;

		case MenuGraceMatchingStampAction.State.Issued:
			// フィニッシュ状態でFlash/boss_title_stamp_afterアニメーション再生
			flashAnim_.SetTrigger("After");
			stampAnim_.SetTrigger("After");
			break;
		}
	}

	/// <summary>
	/// ステートを変更(強制アニメーションなし).
	/// </summary>
	/// <param name="stateId">ステートID.</param>
	private void SetStateImplWithoutAnim(MenuGraceMatchingStampAction.State stateId)
	{
		// Only Ready and Issued leave the button clickable; None and Start disable it.
		stateId_ = stateId;
		switch (stateId_) {
		case MenuGraceMatchingStampAction.State.Ready:
		case MenuGraceMatchingStampAction.State.Issued:
			exButton_.enabled = true;
			break;

		default:
			exButton_.enabled = false;
			break;
		}
	}

	/// <summary>
	/// コルーチン.
	/// </summary>
	/// <returns>The state coroutine.</returns>
	private System.Collections.IEnumerator SetStateCoroutine()
	{
		isDoCoroutine_ = true;

		// Web通信
		MenuWebUtility<Web.RequestYaorozuCreateYaorozuGraceMatching, Web.ResponseYaorozuCreateYaorozuGraceMatching>
		webOp = new MenuWebUtility<Web.RequestYaorozuCreateYaorozuGraceMatching, Web.ResponseYaorozuCreateYaorozuGraceMatching>();
		Web.RequestYaorozuCreateYaorozuGraceMatching request = new Web.RequestYaorozuCreateYaorozuGraceMatching();
		request.yaorozu_grace_matching_master_id = matchingMasterId_;
		// Suspends until the request finishes and its Result is set.
		yield return webOp.ExecuteCoroutine(request);
		// Any result other than Complete goes to the else branch, which re-enables the button so
		// the user can retry.
		if (webOp.Result == MenuWebUtility<Web.RequestYaorozuCreateYaorozuGraceMatching, Web.ResponseYaorozuCreateYaorozuGraceMatching>.ResultId.Complete) {
			// The local flag is set only after the server accepts, so the count below includes
			// this entry.
			GraceMatchingData matchingData = GraceMatchingBundle.Data(matchingMasterId_);

			// ローカルデータ更新
			matchingData.IsMatching = true;

			// Flash/boss_title_stamp_beforeアニメーション再生
			flashAnim_.SetTrigger("Change");
			// The stamp holds Before while the wait below polls until layer 0 of the flash
			// animator is in a state named After, and only then does the stamp play Change.
			stampAnim_.SetTrigger("Before");

			// Flash/boss_title_stamp_beforeアニメーション終了待ち
			yield return new UnityEngine.WaitWhile(() => !flashAnim_.GetCurrentAnimatorStateInfo(0).IsName("After"));

			// ボス/ボスタイトル_スタンプのアニメーション再生
			stampAnim_.SetTrigger("Change");

			// ステート更新
			SetStateImplWithoutAnim(MenuGraceMatchingStampAction.State.Issued);
			// Counts every bundle entry with IsMatching set; for example, two earlier matches plus
			// this one shows 3.
			int matchCount = GraceMatchingBundle.DataList.Count((GraceMatchingData matchData) => { return matchData.IsMatching; });
			numText_.text = matchCount.ToString();
		} else {
			SetStateImplWithoutAnim(MenuGraceMatchingStampAction.State.Ready);
		}

		// The lock is released only after the final state is set, in both branches.
		isDoCoroutine_ = false;
	}
}
