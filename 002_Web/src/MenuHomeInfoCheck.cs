/*
 * Keeps the home inbox badge in step with the server. Every HomeInfoCheckSpan seconds it fetches
 * the home data and stores the message ids that have not been opened on this device. The badge
 * then shows their count. Nothing runs until Initialize supplies the shared Param and the badge
 * root.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Web;

public class MenuHomeInfoCheck : MonoBehaviour
{
	//-------------------------------------------------------------
	public class Param
	{
		public List<int>	messageIds_;
		public DateTime		checkTime_;

		//-------------------------------------------------------------
		public Param()
		{
			messageIds_ = new List<int>();
			// Starting at now means the first fetch waits a full span after creation.
			checkTime_ = DateTime.Now;
		}
	}

	//-------------------------------------------------------------
	void Update ()
	{
		if(param_ == null)
		{
			return;
		}

		TimeSpan ts = DateTime.Now - param_.checkTime_;
		MenuSettingData settingData = SingletonBehaviour<MenuManager>.Instance.SettingData;
		if(ts.TotalSeconds > settingData.HomeInfoCheckSpan)
		{
			// The check time is reset before the fetch starts, so the frames that follow during
			// the request do not start another one.
			param_.checkTime_ = DateTime.Now;
			StartCoroutine(ProcCoroutine(param_));
		}
		// The badge is refreshed every frame from whatever ids are stored at that moment.
		inBox_.Set(param_.messageIds_.Count);
	}

	//-------------------------------------------------------------
	public void Initialize(Param param, Transform inBoxRoot)
	{
		param_ = param;
		inBox_ = new MenuInboxBadge(inBoxRoot);
	}

	//-------------------------------------------------------------
	static public IEnumerator ProcCoroutine(Param param)
	{
		RequestGetHomeData request = new RequestGetHomeData();
		request.platform = Web.Utility.Platform();
		MenuWebUtility<RequestGetHomeData, ResponseGetHomeData> webOp
			= new MenuWebUtility<RequestGetHomeData, ResponseGetHomeData>();
		yield return webOp.ExecuteCoroutine(request);
		if(webOp.Result == MenuWebUtility<RequestGetHomeData, ResponseGetHomeData>.ResultId.Complete
		&& webOp.Response != null)
		{
			// Only a complete response with a body replaces the list; on failure the previous ids
			// are kept.
			param.messageIds_.Clear();
			param.messageIds_.AddRange(webOp.Response.message_box_id_list);
			// Ids saved locally as opened are removed right after the server list is copied in.
			RemoveMessageId(param, Singleton<LocalSaveData.Body>.Instance.opendMessageIds_);
		}
		yield return null;
	}

	//-------------------------------------------------------------
	static public void RemoveMessageId(Param param, List<int> ids)
	{
		if(param == null) return;
		// Removes each stored id that appears in ids, duplicates included; a null param is
		// ignored.
		param.messageIds_.RemoveAll(msgId => { return ids.Exists(id => {return id == msgId;}); });
	}

	//-------------------------------------------------------------
	private Param param_;
	private MenuInboxBadge inBox_;
}
