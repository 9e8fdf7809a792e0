/*
 * Lazily loads the tribe and rarity sentence tables from resources once and caches them on the
 * singleton. The static getters look up a sentence format by type.
 */
using UnityEngine;

public class FixedSentenceUtility : Singleton<FixedSentenceUtility>
{
	private MenuTribeFixedSentenceData tribe_;

	private MenuRarityFixedSentenceData rarity_;

	public MenuTribeFixedSentenceData TribeSentence
	{
		get
		{
			LoadTribe();
			return tribe_;
		}
	}

	public MenuRarityFixedSentenceData RaritySentence
	{
		get
		{
			LoadRarity();
			return rarity_;
		}
	}

	private void LoadTribe()
	{
		if (tribe_ == null)
		{
			tribe_ = ResourceLoader.Load<MenuTribeFixedSentenceData>("Menu/Scriptable/MenuTribeFixedSentenceData", ResourceLoader.DataFolder.Root);
		}
	}

	private void LoadRarity()
	{
		if (rarity_ == null)
		{
			rarity_ = ResourceLoader.Load<MenuRarityFixedSentenceData>("Menu/Scriptable/MenuRarityFixedSentenceData", ResourceLoader.DataFolder.Root);
		}
	}

	public static string GetTribeSentence(Tribe id)
	{
		Singleton<FixedSentenceUtility>.Instance.LoadTribe();
		MenuTribeFixedSentenceData.Item[] itemList = Singleton<FixedSentenceUtility>.Instance.tribe_.ItemList;
		int num = itemList.FindIndex((MenuTribeFixedSentenceData.Item item) => item.type_ == id);
		// FindIndex gives -1 when no item matches, and then an empty string comes back instead of
		// an exception.
		return (0 <= num) ? itemList[num].format_ : string.Empty;
	}

	public static string GetRaritySentence(RarityValue.Type id)
	{
		Singleton<FixedSentenceUtility>.Instance.LoadRarity();
		MenuRarityFixedSentenceData.Item[] itemList = Singleton<FixedSentenceUtility>.Instance.rarity_.ItemList;
		int num = itemList.FindIndex((MenuRarityFixedSentenceData.Item item) => item.type_ == id);
		// If several items share a type, the first one wins.
		return (0 <= num) ? itemList[num].format_ : string.Empty;
	}
}
