using UnityEngine;


/// <summary>
/// Base of every master-data asset stored as a ScriptableObject.
/// </summary>
public abstract class MasterData
	:ScriptableObject
{
	protected MasterData(){}
}
