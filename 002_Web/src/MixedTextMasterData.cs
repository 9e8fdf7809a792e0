/*
 * Keeps one static table of text IDs to strings, shared by every caller and filled by merging
 * bundle assets. GetValue loads the built-in asset once, and LoadFromMasterData merges the patch
 * asset on top.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class MixedTextMasterData
	: MasterDataBundle<MixedTextTokenMasterData>
{
	public MixedTextMasterData(){}

	public static string GetValue(
		string id)
	{
		LoadFromBuildin();

		var value = string.Empty;
		// On a miss, TryGetValue sets value to null, so an unknown ID returns null rather than an
		// empty string.
		var find = map_.TryGetValue(id, out value);
		if(!find)
		{
		}

		return value;
	}

	public static void LoadFromBuildin()
	{
		if(!loadedFromBuildin_)
		{
			var masterData = ResourceLoader.Load<MixedTextMasterData>(
				"MixedText/BuildinMixedText",
				ResourceLoader.DataFolder.Root);
			if (masterData != null)
			{
				Merge(masterData);
				// The flag is set only when the asset loaded, so a failed load is tried again on
				// the next call.
				loadedFromBuildin_ = true;
			}
		}
	}

	public static void LoadFromMasterData()
	{
		var masterData = ResourceLoader.Load<MixedTextMasterData>(
				"MixedText/PatchMixedText",
				ResourceLoader.DataFolder.Root);
		if (masterData != null)
		{
			Merge(masterData);
		}
	}

	/// <summary>
	/// マージします
	/// </summary>
	/// <param name="other">Other.</param>
	public static void Merge(
		MixedTextMasterData other)
	{
		if(other != null)
		{
			foreach (var token in other.values_)
			{
				// Later merges win: an existing ID is overwritten, and within one bundle the last
				// row for an ID wins.
				if (map_.ContainsKey(token.id_))
				{
					map_[token.id_] = token.value_;
				}
				else
				{
					map_.Add(token.id_, token.value_);
				}
			}
		}
	}

	/// <summary>
	/// The ID length check and the row checks do nothing for this bundle.
	/// </summary>
	protected override void ASSERT_CHECK_ID_LENGTH(
		string id,
		string label = "")
	{
	}

	protected override void VALID_CHECK_IMPL(
		int index,
		MixedTextTokenMasterData element)
	{
	}

	static Dictionary<string, string> map_ = new Dictionary<string, string>();
	static bool loadedFromBuildin_ = false;
}
