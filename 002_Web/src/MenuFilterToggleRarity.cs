using UnityEngine;

/// <summary>
/// レアリティフィルタを扱う
/// </summary>
public class MenuFilterToggleRarity : MenuFilterToggle<RarityValue.Type>
{

}
