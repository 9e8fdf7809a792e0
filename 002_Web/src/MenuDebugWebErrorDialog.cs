/*
 * Debug page that replays web error dialogs. One button shows a dialog for every response code in
 * the web error master data, one after another. Numbered buttons run each maintenance or update
 * dialog coroutine from the title, menu and in-game pause handlers. Each kind has its own
 * coroutine field, so a tap while one of that kind is running is ignored.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using UniRx;
using UnityEngine;

public class MenuDebugWebErrorDialog : DebugPage
{
	IEnumerator coroutine_;
	IEnumerator commonCoroutine_;

	public override string Name { get { return "Webエラーメッセージ"; } }

	private void Start()
	{
		var debugView = DebugScrollView.Create(this.transform);
		var rescodes = WebErrorInfoMasterDataBundle.Get().values_.SelfOrEmpty().SelectMany(x => x.rescode_).ToArray();
		debugView.ADD_BUTTON("全Webエラーメッセージ表示", () => { ShowWebErrorDialog(rescodes); });

		var updatesDialogs = new List<System.Func<IEnumerator>>()
		{
			Singleton<OnPausedAppInTitle>.Instance.OnMaintenance,
			Singleton<OnPausedAppInTitle>.Instance.OnForceAppUpdate,
			Singleton<OnPausedAppInMenu>.Instance.OnMaintenance,
			Singleton<OnPausedAppInMenu>.Instance.OnResourceUpdate426,
			Singleton<OnPausedAppInMenu>.Instance.OnForceAppUpdate,
			Singleton<OnPausedAppInGame>.Instance.OnMaintenance,
			Singleton<OnPausedAppInGame>.Instance.OnResourceUpdate425,
			Singleton<OnPausedAppInGame>.Instance.OnResourceUpdate426,
			Singleton<OnPausedAppInGame>.Instance.OnForceAppUpdate,
		};
		for (int i = 0; i < updatesDialogs.Count; i++)
		{
			// The loop variable is shared across iterations, so without this copy every button
			// would read updatesDialogs[9].
			var tmp = i;
			debugView.ADD_BUTTON("アップデートダイアログ"+ tmp, () => { ShowNeedUpdateDialog(updatesDialogs[tmp]); });
		}
	}

	void ShowWebErrorDialog(params int[] rescodes)
	{
		if (coroutine_ == null)
		{
			coroutine_ = WaitForWebErrorDialog(rescodes);
			this.StartCoroutine(coroutine_, () => { coroutine_ = null; });
		}
	}

	IEnumerator WaitForWebErrorDialog(params int[] rescodes)
	{
		foreach (int rescode in rescodes)
		{
			// Each operator is fed a failure with HTTP 400 and one response code; yielding it
			// waits before the next code is shown.
			MenuWebOperator<int> op = new MenuWebOperator<int>(Observable.Throw<int>(new GameServerException(HttpStatusCode.BadRequest, rescode)));
			yield return op;
		}
	}

	void ShowNeedUpdateDialog(System.Func<IEnumerator> func)
	{
		if (commonCoroutine_ == null)
		{
			commonCoroutine_ = func();
			this.StartCoroutine(commonCoroutine_, () => { commonCoroutine_ = null; });
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		// Clearing the field lets the button start a new run after the page is enabled again.
		if(coroutine_ != null) 
		{ 
			StopCoroutine(coroutine_); 
			coroutine_ = null;
		}
	}
}
