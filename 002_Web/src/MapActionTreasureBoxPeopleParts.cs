/*
 * Treasure box unlock part whose condition is that the number of players recruited to the action
 * point reaches the room's player capacity. It replaces the needed count with the room capacity,
 * or -1 when not multi-connected, and the current count with GetPeopleNum. Each Update pushes the
 * needed count to a stream, which rewrites the required-count text when the value changes and is
 * positive. Once the box is complete, the current-count text is set to the needed count.
 */
using System.Linq;
using TMPro;
using System;
using UniRx;
using UnityEngine;

public class MapActionTreasureBoxPeopleParts : MapActionTreasureBoxUnlockParts
{
	CachedComponentFinder<Transform> cachedRoot_ = new CachedComponentFinder<Transform>("MultiOpenCollectPerson");
	CachedComponentFinder<TextMeshProUGUI> cachedNumText_ = new CachedComponentFinder<TextMeshProUGUI>("TextSpace/Layout/NumberLack");
	CachedComponentFinder<TextMeshProUGUI> cachedUnlockNumText_ = new CachedComponentFinder<TextMeshProUGUI>("TextSpace/Layout/Max");

	Subject<int> needNumSubject_ = new Subject<int>();

	public MapActionTreasureBoxPeopleParts(Transform parent) : base(parent) 
	{
		this.OnChangeNeedNumAsObservable()
			.Where(x => x > 0)
			.Subscribe(num => this.UnlockNumText.text = num.ToString());

		this.isCompleteProperty_
			.DistinctUntilChanged()
			.Where(x => x)
			.Subscribe(_ => this.CurrentNumText.text = this.UnlockNeedNum.ToString());
	}

	protected override Transform Root
	{
		get { return cachedRoot_.GetComponent(this.parent_); }
	}

	protected override TextMeshProUGUI CurrentNumText
	{
		get { return cachedNumText_.GetComponent(this.Root); }
	}

	TextMeshProUGUI UnlockNumText
	{
		get { return cachedUnlockNumText_.GetComponent(this.Root); }
	}

	int PeopleLimitNum
	{
		get { return MapBody.IsMultiConnect ? AlneTec.NormerelNetwork.room.playerCount : -1; }
	}

	protected override int UnlockNeedNum
	{
		get { return this.PeopleLimitNum; }
	}

	protected IObservable<int> OnChangeNeedNumAsObservable()
	{
		return this.needNumSubject_.AsObservable().DistinctUntilChanged();
	}

	protected override int GetCurrentNum()
	{
		return this.GetPeopleNum();
	}

	protected override bool IsSatisfied()
	{
		// Without a multiplayer connection the box never counts as satisfied.
		if (this.UnlockNeedNum < 0) {
			return false;
		}
		// Once the complete flag exists in the action's local variables, the box stays satisfied
		// even if players later leave.
		if( this.LocalVariable.Variables.HasVariable("__multiTreasureBoxComplete__") )
		{
			return true;
		}
		else
		{
			return base.IsSatisfied();
		}
	}

	public override void SetUp(MapActionMultiTreasureBoxMasterData masterData, MapAction action)
	{
		base.SetUp(masterData, action);
		// Written directly, so this shows -1 when not connected; later changes update the text
		// only for positive values.
		this.UnlockNumText.text = this.PeopleLimitNum.ToString();
		this.Update();
	}

	public override void Update()
	{
		base.Update();
		// Pushed after base.Update so the required-count text follows changes in room capacity.
		this.needNumSubject_.OnNext(this.UnlockNeedNum);
	}
}
