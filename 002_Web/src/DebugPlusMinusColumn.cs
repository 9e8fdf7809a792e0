/*
 * A debug row that shows a label and a plus and a minus button for an integer reached only through
 * a getter and a setter delegate. The constructor stores the delegates and name, finds the child
 * widgets, and calls the static Setup to wire the buttons. It then writes the label "name(value)"
 * through UpdateText. Setup can also be called alone on any transform with the same child layout.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DebugPlusMinusColumn
{
	Text Content {
		get;
		set;
	}

	Button PlusButton {
		get;
		set;
	}

	Button MinusButton {
		get;
		set;
	}

	Action<int> setter_{ get; set; }

	Func<int> getter_{ get; set; }

	public Button TextButton {
		get;
		private set;
	}


	public DebugPlusMinusColumn (Transform tr, Action<int> setter, Func<int> getter, string name, int value = 1)
	{
		// If any argument is null, the constructor returns before storing anything, so no buttons
		// are wired.
		if (setter == null || getter == null || tr == null) {
			return;
		}
		name_ = name;
		setter_ = setter;
		getter_ = getter;

		Content = tr.GetChildComponent<Text> ("Text/Text");
		TextButton = tr.GetChildComponent<Button> ("Text");
		MinusButton = tr.GetChildComponent<Button> ("MinusBtn");
		PlusButton = tr.GetChildComponent<Button> ("PlusBtn");

		Setup (tr, setter_, getter_, name_, value);
		UpdateText ();
	}

	public static void Setup(Transform tr, Action<int> setter, Func<int> getter, string name, int value = 1, bool onlyPlus = false)
	{
		if (setter == null || getter == null || tr == null) {
			return;
		}
		// Setup finds its label through the second child of tr, not through the "Text/Text" path
		// that the constructor uses.
		var text = tr.GetChild (1).GetComponentInChildren<Text> ();
		Action update = () => {
			text.text = name + "(" + getter() + ")";
		};

		var minusBtn = tr.GetChildComponent<Button> ("MinusBtn");
		if (onlyPlus) {
			minusBtn.gameObject.SetActive(false);
		}
		else {
			// Listeners are removed before adding, so calling Setup again on the same transform
			// replaces the step handler instead of stacking a second one.
			minusBtn.onClick.RemoveAllListeners ();
			minusBtn.onClick.AddListener (() => {
				// Each click reads the current value and writes it back shifted by value. With
				// value 5 and getter returning 10, minus sets 5 and plus sets 15, and the label
				// then reads "name(15)" after a plus click.
				setter (getter () - value);
				update ();
			});
		}

		var plusBtn = tr.GetChildComponent<Button> ("PlusBtn");
		plusBtn.onClick.RemoveAllListeners ();
		plusBtn.onClick.AddListener (() => {
			setter (getter () + value);
			update ();
		});
		update ();
	}

	string name_{ get; set; }

	public void UpdateText()
	{
		Content.text = "{0}({1})".Formats (name_, getter_ ());
	}
}
