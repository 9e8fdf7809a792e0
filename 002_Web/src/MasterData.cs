using UnityEngine;


/// <summary>
/// Base of every master-data asset stored as a ScriptableObject.
/// </summary>
public abstract class MasterData
	:ScriptableObject
{
	protected MasterData(){}

	/// <summary>
	/// A value that master data stores as text: OnSerialize writes it, OnDeserialize reads it back.
	/// </summary>
	public interface ISerializer
	{
		void OnDeserialize(object from);
		string OnSerialize();
	}
}
