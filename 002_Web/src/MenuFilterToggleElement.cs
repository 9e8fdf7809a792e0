/// <summary>
/// テーブルの属性フィルタを扱う
/// </summary>
public class MenuFilterToggleElement : MenuFilterToggle<Element>
{

}
