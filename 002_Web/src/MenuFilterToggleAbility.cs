using UnityEngine;

/// <summary>
/// 個性を扱う
/// </summary>
public class MenuFilterToggleAbility : MenuFilterToggle<int>
{

}
