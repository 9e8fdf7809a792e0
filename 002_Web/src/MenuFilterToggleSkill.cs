using UnityEngine;

/// <summary>
/// スキルのフィルター
/// </summary>
public class MenuFilterToggleSkill : MenuFilterToggle<CommandProperty.ButtonType>
{

}
