using UnityEngine;

/// <summary>
/// その他のフィルターを扱う
/// </summary>
public class MenuFilterToggleOthers : MenuFilterToggle<MenuProperty.OthersFilter>
{

}
