/*
 * One text entry: an ID and the text it maps to.
 */
using System;
using UnityEngine;


[Serializable]
public class MixedTextTokenMasterData
{
	[MasterDataField(ID = true)]
	public string id_;

	[MasterDataField]
	public string value_;
}
