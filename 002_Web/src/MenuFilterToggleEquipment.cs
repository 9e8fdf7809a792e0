using UnityEngine;

/// <summary>
/// 装備カテゴリのチェックボックスを扱う
/// </summary>
public class MenuFilterToggleEquipment : MenuFilterToggle<EquipmentCategory>
{

}
