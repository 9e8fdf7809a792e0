/*
 * Holds map scene state: the game state, the orientation mode with one remembered non-Custom mode,
 * a web error flag read as IsSkipAfterAction, and the cheapest SalePresentItem spirit ball cost
 * from master data.
 */
using UnityEngine;
using System;



public class MapData
{
	public MapGameState MapGameState { get; set; }

	/// <summary>
	/// Remembers the last non-Custom mode for ResetOrientationMode.
	/// </summary>
	MapOrientationMode prevOrientationMode_;
	public MapOrientationMode OrientationMode { get; set; }

	public bool PrevWebRequestError { get; private set; }
	public bool IsSkipAfterAction { get { return PrevWebRequestError; } }

	public int NeedSalePresentItemSpiritBallNum { get; private set; }   //塔ヒット時に必要なSPO2（売却してごまかしをするアイテムが対象）
	public int SalePresentItemNum { get; private set; }                 //塔ヒット時に売却するアイテムの個数


    public MapData()
	{
		PrevWebRequestError = false;
		MapGameState = MapGameState.Progress;

		OrientationMode = default(MapOrientationMode);

		var masterData = SpiritBallCostMasterDataBundle.Load();
		// Keeps the smallest value_ among SalePresentItem rows, with 0 meaning unset; rows of 30,
		// 10 and 20 give 10 and that row's usageOption_.
		foreach(var master in masterData) {
			if( master.type_ == MenuProperty.NeedSpiritBall.SalePresentItem) {
				if(NeedSalePresentItemSpiritBallNum == 0) {
					NeedSalePresentItemSpiritBallNum = master.value_;
					SalePresentItemNum = master.usageOption_;
				} else if(NeedSalePresentItemSpiritBallNum > master.value_) {
					NeedSalePresentItemSpiritBallNum = master.value_;
					SalePresentItemNum = master.usageOption_;
				}
			}
		}
	}

	///<summary>WebRequestに失敗したやつ</summary>
	public void WebErrorOccured(int rescode)
	{
		PrevWebRequestError = true;
	}

	///<summary>PrevWebRequestError設定。アプリ立ち上げ時用</summary>
	public void SetWebError(bool enable)
	{
		PrevWebRequestError = enable;
	}

	public bool IsMovable { get { return MapGameState == MapGameState.Move; } }

	public void SetOrientationMode(MapOrientationMode mode)
	{
		// Switching Custom to Custom keeps the saved mode, so a reset returns to the mode before
		// the first Custom.
		if(OrientationMode != MapOrientationMode.Custom) {
			prevOrientationMode_ = OrientationMode;
		}
		OrientationMode = mode;
	}

	public void ResetOrientationMode()
	{
		if(OrientationMode == MapOrientationMode.Custom) {
			OrientationMode = prevOrientationMode_;
		}
	}

	public void ResetGameState()
	{
		// The constructor starts in Progress; only this switch to Move makes IsMovable true.
		MapGameState = MapGameState.Move;
	}
}
