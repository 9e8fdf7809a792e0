/*
 * Editor screen for local user data. Start begins loading UserData from local JSON, hides the
 * party view and fills the party dropdown. Load stores the result in userData_ and logs the player
 * name only on success. Save writes userData_ back as JSON.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class YaorozuDataEditor : MonoBehaviour
{
	[SerializeField] private GameObject inventoryLayout_;
	[SerializeField] private GameObject textBlockPrefab_;
	[SerializeField] private GameObject partyView_;
	[SerializeField] private GameObject partyLayout_;
	[SerializeField] private UnityEngine.UI.Dropdown partyNo_;

	UserData userData_;

	void Start()
	{
		StartCoroutine(Load());
		partyView_.SetActive(false);
		{
			List<Dropdown.OptionData> optionDataList = new List<Dropdown.OptionData>();
			// Five party options, labeled 0 through 4.
			for (int i = 0; i < 5; ++i)
			{
				optionDataList.Add(new Dropdown.OptionData(i.ToString()));
			}
			partyNo_.options = optionDataList;
		}
	}

	void OnAddAllYaorozu()
	{
	}

	void OnRemoveAllYaorozu()
	{
	}

	void OnSetDefault()
	{
	}

	void InitParty()
	{
	}

	private IEnumerator Load()
	{
		// The using block disposes of the request once its result has been taken.
		using (LoadRequest<UserData> loadSync = SaveLoadUtility.LoadByLocal<UserData>(null, SaveLoadFormat.Json))
		{
			yield return loadSync;
			if (loadSync.IsSucceed)
			{
				Debug.Log("Finished Load" + loadSync.Result.Player.Name);
			}
			// The result is assigned whether or not the load succeeded, so after a failure
			// userData_ holds whatever Result returns.
			userData_ = loadSync.Result;
		}
	}

	private IEnumerator Save()
	{
		SaveRequest<UserData> saveSync = SaveLoadUtility.SaveByLocal<UserData>(userData_, null, SaveLoadFormat.Json);
		yield return saveSync;
		Debug.Log("Finished Save" + saveSync.keepWaiting);
	}
}
