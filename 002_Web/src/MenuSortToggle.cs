/// <summary>
/// ソートを扱う
/// </summary>
public class MenuSortToggle : MenuFilterToggle<MenuProperty.SortType>
{

}
