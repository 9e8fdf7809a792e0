/// <summary>
/// Elements; None is the zero default, separate from the Void element.
/// </summary>
public enum Element
{
	None,
	Void,
	Fire,
	Water,
	Leaf,
	Dark,
	Light,
}
