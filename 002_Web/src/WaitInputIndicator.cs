/*
 * Shows and hides the MultiWaitInput child of this singleton and writes the waiting member count
 * into its text. Request returns a RequestImpl that shows the indicator when created and hides it
 * on Dispose, so a using block keeps it visible for that scope. Every RequestImpl call does
 * nothing when the singleton is not valid.
 */
using starling;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// マルチ待機中インジケータの制御
/// </summary>
public class WaitInputIndicator : SingletonBehaviour<WaitInputIndicator>
{
	private Tapguard TapGuard
	{
		get { return cachedTapGuard_.GetComponent(transform); }
	}

	private CachedComponentFinder<Tapguard> cachedTapGuard_ = new CachedComponentFinder<Tapguard>(string.Empty);
	private CachedComponentFinder<TextMeshProUGUI> cachedMemberCountText_ = new CachedComponentFinder<TextMeshProUGUI>("MultiWaitInput/MemberLayout/MemberCount");
	private CachedComponentFinder<Transform> cachedWaitInput_ = new CachedComponentFinder<Transform>("MultiWaitInput");

	private TextMeshProUGUI MemberCountText
	{
		get { return cachedMemberCountText_.GetComponent(transform); }
	}

	private Transform WaitInput
	{
		get { return cachedWaitInput_.GetComponent(transform); }
	}

	public static RequestImpl Request()
	{
		return new RequestImpl();
	}

	public class RequestImpl : System.IDisposable
	{
		public RequestImpl()
		{
			if (SingletonBehaviour<WaitInputIndicator>.IsValid)
			{
				SingletonBehaviour<WaitInputIndicator>.Instance.Show();
			}
		}

		/// <summary>
		/// Show and Hide keep no count, so disposing any one request hides the indicator even while
		/// other requests are still alive.
		/// </summary>
		public void Dispose()
		{
			if (SingletonBehaviour<WaitInputIndicator>.IsValid)
			{
				SingletonBehaviour<WaitInputIndicator>.Instance.Hide();
			}
		}

		public void PlayerNumUpdate(int num)
		{
			if (SingletonBehaviour<WaitInputIndicator>.IsValid)
			{
				SingletonBehaviour<WaitInputIndicator>.Instance.PlayerNumUpdate(num);
			}
		}
	}

	public void PlayerNumUpdate(int waitPlayerNum)
	{
		MemberCountText.text = waitPlayerNum.ToString();
	}

	public void Show()
	{
		WaitInput.gameObject.SetActive(true);
	}

	public void Hide()
	{
		WaitInput.gameObject.SetActive(false);
	}
}
