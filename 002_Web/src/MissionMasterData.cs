using System;
using UnityEngine;

/// <summary>
/// 기획 데이터 : Mission
/// </summary>
[System.Serializable]
public class MissionMasterData
{
	/// <summary>
	/// Only this, the replacement ID and the experience reward carry SQLField.
	/// </summary>
	[MasterDataField]
	[SerializeField]
	[SQLField]
	private int id_;

	[MasterDataField]
	[SerializeField]
	private string name_;

	[MasterDataField]
	[SerializeField]
	private string description_;

	/// <summary>
	/// Once this mission is cleared, the mission with this ID takes its place.
	/// </summary>
	[MasterDataField]
	[SerializeField]
	[SQLField]
	private int replaceMissionId_;

	[MasterDataField]
	[SerializeField]
	private MissionClearType clearType_;

	[MasterDataField]
	[SerializeField]
	private string clearVariableId_;

	[MasterDataField]
	[SerializeField]
	private int clearConditionThreshold_;

	[MasterDataField]
	[SerializeField]
	private string questVariableId_;

	[MasterDataField]
	[SerializeField]
	private string clearLuaFileName_;

	/// <summary>
	/// Stored as a list of values rather than a single number; the array may be shared with callers
	/// since the getter returns it directly.
	/// </summary>
	[MasterDataField(IsValueArray = true)]
	[SerializeField]
	private int[] relationActionPointsView_;

	[MasterDataField(IsValueArray = true)]
	[SerializeField]
	private int[] relationActionPointsSet_;

	[MasterDataField]
	[SerializeField]
	private bool showProgress_;

	[MasterDataField]
	[SerializeField]
	[SQLField]
	private int rewardExp_;

	//! ID.
	public int Id
	{
		get { return id_; }
	}

	//! 이름.
	public string Name
	{
		get { return name_; }
	}

	//! [Description]
	public string Description
	{
		get { return description_; }
	}

	//! 진행도 표시
	public bool ShowProgress
	{
		get { return showProgress_; }
	}

	//! clear가 되면 이 ID의 미션으로 교체됨.
	public int ReplaceMissionId
	{
		get { return replaceMissionId_; }
	}

	//! 클리어 조건 타입.
	public MissionClearType ClearType
	{
		get { return clearType_; }
	}

	//! 클리어 조건지정 변수ID
	public string ClearVariableIdStr
	{
		get { return clearVariableId_; }
	}

	//! 클리어 조건지정 변수ID
	public int ClearVariableIdInt
	{
		get
		{
			int id;
			// Yields -1 when the ID is null, empty or not an integer (including values outside int
			// range), so callers must treat -1 as "no numeric ID"; an ID of "-1" reads the same.
			return int.TryParse(clearVariableId_, out id)
				? id
				: -1;
		}
	}

	//! 클리어 조건을 체크하기 위한 수.
	public int ClearConditionThreshold
	{
		get { return clearConditionThreshold_; }
	}

	//! 퀘스트에 관련된 변수ID.
	public string QuestVariableId
	{
		get { return questVariableId_; }
	}

	//! 변수 스크립트 파일명
	public string ClearLuaFileName
	{
		get { return clearLuaFileName_; }
	}

	//! 모험스테이지 AP소비시에 가산되는 미션용 AP(REAL).
	public int[] RelationActionPointsView
	{
		get { return relationActionPointsView_; }
	}

	//! 모험스테이지 AP소비시에 가산되는 미션용 AP(SET).
	public int[] RelationActionPointsSet
	{
		get { return relationActionPointsSet_; }
	}

	//! 보수(경험치).
	public int RewardExp
	{
		get { return rewardExp_; }
	}


	/// <summary>
	/// ID에 해당하는 MissionMasterData를 참조한다
	/// </summary>
	/// <param name="id">찾고자 하는 ID</param>
	/// <returns>ID에 해당하는 MissionMasterData</returns>
	public static MissionMasterData Load(int id)
	{
		// Lookup is delegated to the loaded bundle; what happens for an unknown ID is decided
		// there.
		return MissionMasterDataBundle.Load(id);
	}

	public override string ToString()
	{
		// Formats as "ID : Name", for example "12 : First Steps".
		return "{0} : {1}".Formats(Id, Name);
	}
}
