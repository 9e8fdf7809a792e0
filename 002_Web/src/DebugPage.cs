/*
 * Base component for debug pages. It supplies a display name, taken from a serialized field unless
 * overridden, and switches the listed non-UI objects on and off along with the page.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugPage : MonoBehaviour
{
	/// <summary>
	/// The symbol named by the Conditional attributes on debug helpers.
	/// </summary>
	public const string macroName_ = "TL_DEBUG";
	[SerializeField] string name_ = "Common";
	[SerializeField] GameObject[] nonGuiObjects_ = new GameObject[0];
	public GameObject[] NonUGuiObjects { get { return nonGuiObjects_; } }
	public virtual string Name { get { return name_; } }

	protected virtual void OnEnable()
	{
		// A null array counts as empty.
		foreach (var obj in nonGuiObjects_ ?? new GameObject[] { }) { obj.SetActive(true); }
	}

	protected virtual void OnDisable()
	{
		foreach (var obj in nonGuiObjects_ ?? new GameObject[] { }) { obj.SetActive(false); }
	}
}
