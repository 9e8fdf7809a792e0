/*
 * Plays a dialog's show and hide through an Animator and signals when each one finishes. Open and
 * Close each start a coroutine that runs a hook, fires a trigger, waits for the target state, and
 * then runs a completion hook, a UnityEvent and an observable carrying Time.time. The running
 * coroutine is kept in a field until it completes. The WaitFor helpers read that field together
 * with the current state to decide whether to wait for the next signal.
 */
using System;
using UnityEngine;
using System.Collections;
using UniRx;
using UnityEngine.Events;

public class AnimatorDialog : DialogBase {
	public UnityEvent didOpened_ = new UnityEvent();
	private Subject<float> didOpenedSubject_ = new Subject<float>();

	public UnityEvent didClosed_ = new UnityEvent();
	private Subject<float> didClosedSubject_ = new Subject<float>();

	[SerializeField] private Animator dialogAnimator_;

	[SerializeField] protected string inTrigger_ = "In";
	[SerializeField] protected string outTrigger_ = "Out";

	[SerializeField] protected string inState_ = "In";
	[SerializeField] protected string outState_ = "Out";

	[SerializeField] protected string hideState_ = "Hide";
	[SerializeField] protected string showState_ = "Show";

	private IEnumerator openCoroutine_;
	private IEnumerator closeCoroutine_;

	public IObservable<float> DidOpenedObservable => didOpenedSubject_.AsObservable();
	public IObservable<float> DidClosedObservable => didClosedSubject_.AsObservable();

	/// <summary>
	/// The animator is created on first read through CreateAnimator, and OnCreateAnimator runs only
	/// when that returns one. The getter is private, so subclasses and outside code can only assign
	/// it.
	/// </summary>
	public Animator CachedAnimator {
		private get {
			if (!dialogAnimator_) {
				dialogAnimator_ = CreateAnimator();
				if (dialogAnimator_) {
					OnCreateAnimator();
				}
			}
			return dialogAnimator_;
		}
		set { dialogAnimator_ = value; }
	}

	public bool HasAnimator => dialogAnimator_ != null;

	public bool IsAnimatorInitialized {
		get {
			return CachedAnimator.N((x) => {
				return x.isInitialized;
			});
		}
	}
	protected virtual Animator CreateAnimator() {
		return GetComponentInChildren<Animator>();
	}

	protected virtual void OnCreateAnimator() {
	}

	public bool IsState(string state) {
		if (CachedAnimator == null) {
			return false;
		}
		return CachedAnimator.IsState(state);
	}

	/// <summary>
	/// While the animator is between states, such as during the in or out animation, neither check
	/// matches and the call does nothing.
	/// </summary>
	public virtual void Switch() {
		if (IsState(hideState_) == true) {
			Open();
		}
		else if (IsState(showState_) == true) {
			Close();
		}
	}

	public virtual void Open() {
		bool inactive = gameObject.activeSelf == false;
		gameObject.SetActive(true);
		openCoroutine_ = OpenImpl(inactive);
		StartCoroutine(openCoroutine_);
	}

	public virtual void Close() {
		closeCoroutine_ = CloseImpl();
		StartCoroutine(closeCoroutine_);
	}

	/// <summary>
	/// This only opens the dialog, then waits for the next close completion, which something else
	/// must trigger by calling Close.
	/// </summary>
	public virtual IEnumerator WaitForOpen2Close() {
		Open();

		yield return DidClosedObservable.FirstOrDefault().StartAsCoroutine();
	}

	/// <summary>
	/// Open enables an inactive object before this coroutine starts, since a coroutine cannot
	/// start on an inactive object; it is then given one frame before the animator is triggered,
	/// so it can initialize.
	/// </summary>
	private IEnumerator OpenImpl(bool inactive) {
		if (inactive) {
			yield return null;
		}

		OnOpenImpl();

		AddGuardRequest();

		yield return StartCoroutine(WaitToAnimation(inTrigger_, showState_));

		DidOpenImpl();
	}

	private IEnumerator CloseImpl() {
		if (gameObject.activeSelf == false) {
			yield return null;
		}

		OnCloseImpl();

		yield return StartCoroutine(WaitToAnimation(outTrigger_, hideState_));

		// The guard request is released only after the out animation reaches the hide state,
		// mirroring the add that precedes the open animation.
		SubGuardRequest();

		DidCloseImpl();
	}

	/// <summary>
	/// With no animator this finishes at once, so open and close complete in the same frame.
	/// Update(0) makes the animator evaluate the trigger without advancing time. If the end state
	/// is missing on layer 0, the wait ends after one frame instead of never.
	/// </summary>
	private IEnumerator WaitToAnimation(string trigger, string endState) {
		if (CachedAnimator) {
			CachedAnimator.SetTrigger(trigger);
			CachedAnimator.Update(0.0f);
			yield return null;

			if (CachedAnimator.HasState(0, Animator.StringToHash(endState))) {
				yield return new WaitUntil(() => { return IsState(endState); });
			}
		}
	}

	private void StopClose() {
		if (closeCoroutine_ != null) {
			StopCoroutine(closeCoroutine_);
			closeCoroutine_ = null;
		}
	}

	private void StopOpen() {
		if (openCoroutine_ != null) {
			StopCoroutine(openCoroutine_);
			openCoroutine_ = null;
		}
	}

	protected virtual void OnOpen() {
	}

	private void OnOpenImpl() {
		OnOpen();
	}

	protected virtual void DidOpen() {
	}

	/// <summary>
	/// The subclass hook runs first, then the UnityEvent, then the observable with the completion
	/// time; the coroutine field is cleared last, marking that no open is running.
	/// </summary>
	private void DidOpenImpl() {
		DidOpen();
		didOpened_.Invoke();
		didOpenedSubject_.OnNext(Time.time);

		openCoroutine_ = null;
	}

	protected virtual void OnClose() {
	}

	private void OnCloseImpl() {
		OnClose();
	}

	protected virtual void DidClose() {
	}

	private void DidCloseImpl() {
		DidClose();
		didClosed_.Invoke();
		didClosedSubject_.OnNext(Time.time);

		closeCoroutine_ = null;
	}

	public void SetAnimatorUpdateMode(AnimatorUpdateMode mode) {
		if (CachedAnimator) {
			CachedAnimator.updateMode = mode;
		}
	}

	public void SetAnimatorActive(bool enable) {
		if (CachedAnimator && CachedAnimator.gameObject.activeSelf != enable) {
			CachedAnimator.gameObject.SetActive(enable);
		}
	}

	public IEnumerator WaitUntilAnimatorInitialized() {
		if (CachedAnimator == null) {
			yield break;
		}

		yield return new WaitUntil(() => { return CachedAnimator.isInitialized; });
	}

	public IEnumerator OpenAndWaitForDidOpened() {
		Open();
		yield return WaitForDidOpened();
	}

	/// <summary>
	/// This returns at once only when no open is running and the dialog is already in the show
	/// state. Otherwise it waits for the next open completion, which never comes if Open is not
	/// called.
	/// </summary>
	public IEnumerator WaitForDidOpened() {
		if (openCoroutine_ != null || IsState(showState_) == false) {
			yield return DidOpenedObservable.FirstOrDefault().StartAsCoroutine();
		}
	}

	public IEnumerator CloseAndWaitForDidClosed() {
		Close();
		yield return WaitForDidClosed();
	}

	public virtual IEnumerator WaitForDidClosed() {
		if (closeCoroutine_ != null || IsState(hideState_) == false) {
			yield return DidClosedObservable.FirstOrDefault().StartAsCoroutine();
		}
	}

	public virtual IEnumerator WaitForOpen2CloseByTap(float afterglow = 0.0f) {
		yield return OpenAndWaitForDidOpened();

		yield return WaitForDidClosedByTap(afterglow);
	}

	/// <summary>
	/// Waits afterglow seconds when positive, then until a frame in which the primary mouse button
	/// goes down, then closes and waits for the close to finish.
	/// </summary>
	public virtual IEnumerator WaitForDidClosedByTap(float afterglow = 0.0f) {
		if (afterglow > 0.0f) {
			yield return new WaitForSeconds(afterglow);
		}

		yield return new WaitUntil(() => { return Input.GetMouseButtonDown(0); });

		yield return CloseAndWaitForDidClosed();
	}
}
