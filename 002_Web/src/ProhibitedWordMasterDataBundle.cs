/*
 * Checks user names against the prohibited word list and the input field's font. A name passes
 * only if it has at most ten characters and contains no listed word once whitespace is removed.
 * Every character must also exist in the field's font asset.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;


public class ProhibitedWordMasterDataBundle
	: MasterDataBundle<ProhibitedWordMasterData>
{
	public ProhibitedWordMasterDataBundle(){}

	public static ProhibitedWordMasterDataBundle Load()
	{
		return ResourceLoader.Load<ProhibitedWordMasterDataBundle>(0,
			ResourceLoader.DataFolder.ProhibitedWord);
	}

	private static TMP_FontAsset LoadFontAsset(TMP_InputField inputField)
	{
		var fontAsset = inputField.fontAsset;
		return fontAsset;
	}

	public static bool ValidUserName(TMP_InputField inputField)
	{
		var valid = ValidUserName(inputField.text);
		if(valid)
		{
			var fontAsset = LoadFontAsset(inputField);
			// A missing font asset rejects the name.
			if(fontAsset == null ||
				!fontAsset.HasCharacters(inputField.text))
			{
				valid = false;
			}
		}

		return valid;
	}

	public static bool ValidUserName(string text)
	{
		// Length counts UTF-16 chars, so a ten-char name passes and an eleven-char name fails.
		if(text.Length > 10)
		{
			return false;
		}
		var valid = !HasProhibitedWords(text);
		return valid;
	}

	public static bool HasProhibitedWords(string value)
	{
		var pad = new Regex(@"(\s|　)");
		// All whitespace, including full-width spaces, is removed first, so "ab c" is matched
		// against the words as "abc".
		var pure = pad.Replace(value, "");
		// The word list is loaded again on every call.
		var data = Load();
		return data.values_.Exists(t=>pure.Contains(t.value_));
	}

	protected override void VALID_CHECK_IMPL(
		int index,
		ProhibitedWordMasterData element)
	{
	}
}
