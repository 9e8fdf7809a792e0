 /// <summary>
 /// A menu filter control that can be shown, reset to defaults and repositioned.
 /// </summary>
 public interface IMenuFilter
{ 
	void SetActive(bool isActive);
	void SetDefault();
	void ResetPosition();
}
