/*
 * Base class for a treasure box unlock condition shown in a UI part. Subclasses supply the root
 * and the current-count text, and may override the needed and current counts. SetUp must be called
 * before Update. Update recomputes completion into a reactive property and pushes the current
 * count to a stream that rewrites the count text only when the value changes. Once the box is
 * complete, Update also writes a completion flag into the action's local variables. Clear plays
 * the lock mark's change animation for a completed box whose lock is still in its "Before" state.
 */
using System.Collections;
using System.Linq;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public abstract class MapActionTreasureBoxUnlockParts
{
	/// <summary>
	/// Local variable key holding the current count for item-based boxes.
	/// </summary>
	public const string multiTreasureBoxUnlockNumId_ = "__multiTreasureBoxUnlockNum__";

	public bool IsComplete { get { return this.isCompleteProperty_.Value; } }

	protected Transform parent_ = null;
	/// <summary>
	/// Drives IsComplete; subclasses also subscribe to it.
	/// </summary>
	protected ReactiveProperty<bool> isCompleteProperty_ = new ReactiveProperty<bool>();

	CachedComponentFinder<Animator> cachedLockMarkAnimator_ = new CachedComponentFinder<Animator>(string.Empty);

	/// <summary>
	/// Current counts pushed by Update; the DistinctUntilChanged in OnChangeCurrentNumAsObservable
	/// skips repeated text writes.
	/// </summary>
	Subject<int> currentNumSubject_ = new Subject<int>();

	MapAction action_ = null;

	protected abstract Transform Root { get; }
	protected abstract TMPro.TextMeshProUGUI CurrentNumText { get; }

	//=====================================================================
	public MapActionTreasureBoxUnlockParts(Transform parent) 
	{
		this.parent_ = parent;

		this.OnChangeCurrentNumAsObservable()
			.Subscribe(num => this.CurrentNumText.text = num.ToString());
	}

	protected QuestGameData GameData
	{
		get
		{
			// ap演出の次のフレームでローカルアプリの変更が適用されるためmapbodyから取得する
			return MapBody.GetGameData();
		}
	}

	protected MapActionVariable LocalVariable
	{
		// LocalVariable and the id and master-data properties below all need SetUp to have set
		// action_.
		get { return this.action_.Variable; }
	}

	protected int ApLocalVariableUniqId
	{ 
		get { return this.action_.LocalVariableUniqId; }
	}

	protected ActionPointMasterData ApMasterData
	{ 
		get { return this.action_.MasterData; }
	}

	protected MapActionMultiTreasureBoxMasterData TreasureMasterData { get; private set; }

	Animator LockMarkAnimator
	{
		get {return this.cachedLockMarkAnimator_.GetComponent(this.Root);}
	}

	protected virtual int UnlockNeedNum
	{
		get { return this.TreasureMasterData.unlockNum_; }
	}

	protected virtual int GetCurrentNum()
	{
		return this.LocalVariable.Variables.GetValueOrDefault(multiTreasureBoxUnlockNumId_);
	}

	protected IObservable<int> OnChangeCurrentNumAsObservable()
	{
		return this.currentNumSubject_.AsObservable().DistinctUntilChanged();
	}

	public virtual IEnumerator Clear()
	{
		if(this.IsComplete)
		{
			if(this.LockMarkAnimator.IsState("Before", AnimatorLayer.Base))
			{
				yield return this.LockMarkAnimator.PlayUpdate("Change");
			}
		}
	}

	public void SetActive(bool enable)
	{
		this.Root.gameObject.SetActive(enable);
	}

	protected virtual bool IsSatisfied()
	{
		var thresholdNum = this.UnlockNeedNum;
		// A negative threshold means the condition cannot be met.
		if(thresholdNum < 0)						{return false;}
		if(this.GetCurrentNum() < thresholdNum)	{return false;}
		return true;
	}

	protected int GetPeopleNum()
	{
		// Falls back to 1, the local player alone, when there is no multiplayer controller, no
		// valid action point manager, no variable for this action point, or a negative id.
		// Otherwise counts the players whose recruit id equals this action point's id.
		if(MapBody.GetMultiController() == null) {return 1;}
		if(!ActionPointManager.IsValid) {return 1;}
		var manager = ActionPointManager.Instance;
		var variable = manager.GetVariableOrDefault(this.ApLocalVariableUniqId);
		if(variable == null)									{return 1;}
		if(this.ApLocalVariableUniqId < 0)						{return 1;}

		var controller = MapBody.GetMultiController();
		var num = controller.Players.Values.Count(p => p.RecruitApLocalVariableUniqId == this.ApLocalVariableUniqId);
		return num;
	}

	public virtual void SetUp(MapActionMultiTreasureBoxMasterData masterData, MapAction action)
	{
		this.TreasureMasterData = masterData;
		this.action_ = action;
	}

	public virtual void Update()
	{
		// Completion is set before the count is pushed, and the flag below is written from that
		// value.
		this.isCompleteProperty_.Value = this.IsSatisfied();
		this.currentNumSubject_.OnNext(this.GetCurrentNum());

		this.SetMultiTreasureBoxCompleteId();
	}

	public virtual void OnClose(MapActionTreasureBoxWindow.OpenType openType)
	{
	}

	protected virtual void SetMultiTreasureBoxCompleteId()
	{
		var data = this.LocalVariable.Variables;
		// The flag is written only once; the people part treats it as permanent completion.
		if( this.isCompleteProperty_.Value && !data.HasVariable("__multiTreasureBoxComplete__") )
		{
			data.SetValue("__multiTreasureBoxComplete__", 1, true);
		}
	}
}
