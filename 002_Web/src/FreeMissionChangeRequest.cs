/*
 * Serializable record of a pending free-mission change: either registering a key with a mission id
 * and initial value, or deleting a key. The constructor is private, so instances come only from
 * the two factory methods. Private setters write the serialized fields.
 */
using System;
using UnityEngine;

[Serializable]
public class FreeMissionChangeRequest
{
	[Serializable]
	public enum ChangeType
	{
		Register,
		Delete,
	}

	[SerializeField]
	ChangeType changeType_;

	[SerializeField]
	string key_;

	[SerializeField]
	int val_;

	/// <summary>
	/// Stays -1 for delete requests, since DeleteRequest sets no id.
	/// </summary>
	[SerializeField]
	int id_ = -1;

	FreeMissionChangeRequest()
	{
	}

	public ChangeType RequestType { get { return this.changeType_; } private set { this.changeType_ = value; } }
	public string Key { get { return this.key_; } private set { this.key_ = value; } }
	public int MissionId { get { return this.id_; } private set { this.id_ = value; } }
	public int InitValue { get { return this.val_; } private set { this.val_ = value; } }

	public override string ToString()
	{
		// Produces "type : key : id"; InitValue is left out.
		return "{0} : {1} : {2}".Formats(this.changeType_, this.Key, this.MissionId);
	}

	public static FreeMissionChangeRequest DeleteRequest(string key)
	{
		return new FreeMissionChangeRequest { RequestType = ChangeType.Delete, Key = key };
	}

	public static FreeMissionChangeRequest SetRequest(string key, int missionId, int initValue)
	{
		return new FreeMissionChangeRequest() { RequestType = ChangeType.Register, Key = key, MissionId = missionId, InitValue = initValue };
	}
}
