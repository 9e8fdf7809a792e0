/// <summary>
/// A menu sort control that is set up with a sort type, shown, repositioned and executed.
/// </summary>
public interface IMenuSort
{
	void Setup(MenuProperty.SortType type);
	void SetActive(bool isActive);
	void ResetPosition();
	void ExecuteAction();
}
