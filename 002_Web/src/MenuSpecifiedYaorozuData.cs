/// <summary>
/// Builds the fixed character a quest assigns. It loads the master data named by
/// settedYaorozuMasterId_ and fills the first two equipment slots from settedEquipment1_ and
/// settedEquipment2_ when UniqueMasterData.IsValidId accepts the id; the other slots stay null. It
/// then sets the level that DifficultyReviseLevel returns for the chosen difficulty, and
/// CharacterData exposes the result.
/// </summary>
public class MenuSpecifiedYaorozuData
{
	private MenuCharacterData characterData_;

	public MenuSpecifiedYaorozuData(QuestMasterData masterData, MenuQuestSelect.Difficulty diffId)
	{
		YaorozuMasterData yaorozuMasterData = ResourceLoader.Load<YaorozuMasterData>(masterData.settedYaorozuMasterId_, ResourceLoader.DataFolder.Yaorozu);
		EquipmentData[] array = new EquipmentData[EquipmentData.MaxEquipmentCount];
		int[] array2 = new int[]
		{
			masterData.settedEquipment1_,
			masterData.settedEquipment2_
		};
		for (int i = 0; i < array2.Length; i++)
		{
			array[i] = null;
			if (UniqueMasterData.IsValidId(array2[i]))
			{
				array[i] = new EquipmentData(EquipmentMasterData.Load(array2[i]));
			}
		}
		this.characterData_ = new MenuCharacterData(new YaorozuData(yaorozuMasterData, array), -1);
		int level = MenuQuestSelect.DifficultyReviseLevel(masterData.settedYaorozuLevel_, diffId, masterData);
		this.characterData_.Data.StatusExtend.YaorozuStatus.SetLevel(level, false);
	}

	public MenuCharacterData CharacterData
	{
		get
		{
			return this.characterData_;
		}
	}
}
