/*
 * Shows a signup panel with an email-address field and a password field, and sends both with the
 * guest id to a signup request when the send button is pressed. The state field allows only one
 * request at a time. None allows sending, Sending blocks repeat presses, and Back is exposed
 * through IsBack for the owner to poll. A failure returns the state to None so the user can retry.
 * Completion or the back button sets Back, and sending stays blocked until ClearState is called.
 */
using System;
using starling;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class MenuInheritanceRegister {
	private CachedGameObject cacheObj_ = new CachedGameObject("UI/Option/InheritanceSignup");

	private MenuMilestone milestone_;
	private MenuAnimatorObject object_;

	TMP_InputField addrField_;
	TMP_InputField passField_;

	private State stateId_;

	public MenuInheritanceRegister(Transform parent) {
		milestone_ = new MenuMilestone(parent, "BralavexRegisterMilestone");
		milestone_.Title.text = MixedTextMasterData.GetValue("MenuTitleInheritanceRegister");

		stateId_ = State.None;

		object_ = new MenuAnimatorObject(parent, cacheObj_.I, "InheritanceSignup");
		var transform = object_.RootObject.transform;
		addrField_ = transform.Find("InputField").GetComponent<TMP_InputField>();
		addrField_.contentType = TMP_InputField.ContentType.EmailAddress;
		passField_ = transform.Find("PassInputField").GetComponent<TMP_InputField>();
		var insertButton = transform.Find("BtnSend").GetComponent<Button>();
		insertButton.onClick.AddListener(SendButtonCallback);

		// The panel starts hidden: the out animation plays and the milestone is turned off.
		SetActive(false);
	}

	public bool IsBack {
		get { return stateId_ == State.Back; }
	}

	public void SetActive(bool isActive) {
		if( isActive ) {
			// The back action is registered on each show, so pressing back while visible sets the
			// Back state.
			MenuManager.RegisterBackButtonAction(BackButtonCallback);
			object_.Animator.In();
			milestone_.SetActive(isActive);
		} else {
			object_.Animator.Out();
			milestone_.SetActive(isActive);
		}
	}

	private void BackButtonCallback() {
		stateId_ = State.Back;
	}

	public void ClearState() {
		stateId_ = State.None;
	}

	private void SendButtonCallback() {
		// A press while Sending or Back is ignored.
		if( stateId_ != State.None ) {
			return;
		}
		stateId_ = State.Sending;

		var addr = addrField_.text;
		var pass = passField_.text;
		// Emitted values are ignored; only error and completion change the state.
		Bralavex.Signup(Singleton<UserIdentifier.Body>.Instance.guestId_, addr, pass)
			.ToObservable()
			.Subscribe(_ => {
			}, exception => {
				stateId_ = State.None;
			}, () => {
				stateId_ = State.Back;
			});
	}

	private enum State {
		None,
		Sending,
		Back,
	}
}
