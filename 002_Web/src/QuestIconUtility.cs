/*
 * Picks a resource path for a quest icon name by its prefix and loads the sprite, returning null
 * for any prefix not listed.
 */
using UnityEngine;

class QuestIconUtility
{
	public QuestIconUtility()
	{ }

	public static Sprite LoadQuestIcon(string iconName)
	{
		// 必要に応じて追加
		if (iconName.StartsWith("ChaIcon"))
		{
			// Replace removes every "ChaIcon", so "ChaIconAbc" loads
			// "Character/Abc/Textures/ChaIconAbc" from the Root folder.
			var roofName = iconName.Replace("ChaIcon", string.Empty);
			return ResourceLoader.Load<Sprite>(
				"Character/" + roofName + "/Textures/" + iconName, 
				ResourceLoader.DataFolder.Root);
		}
		else if (iconName.StartsWith("IconElement"))
		{
			return ResourceLoader.Load<Sprite>("Element/" + iconName, ResourceLoader.DataFolder.IconSprite);
		}
		else if (iconName.StartsWith("IconItem"))
		{
			return ResourceLoader.Load<Sprite>("Item/" + iconName, ResourceLoader.DataFolder.IconSprite);
		}
		else if (iconName.StartsWith("IconMaterial"))
		{
			return ResourceLoader.Load<Sprite>("Material/" + iconName, ResourceLoader.DataFolder.IconSprite);
		}
		else
		{
			return null;
		}
	}
}
