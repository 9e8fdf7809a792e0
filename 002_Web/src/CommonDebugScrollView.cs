/*
 * Builds debug table rows. Each column class instantiates a prefab from the Debug resources, finds
 * its "Text" child for the label, and wraps one uGUI control: a button, dropdown, input field,
 * label, plus/minus pair, slider or toggle. The generic bases hold an optional setter, which user
 * edits push to, and an optional getter, which ReloadValue pulls from. DebugScrollView's ADD_*
 * methods pass the current row count as the key to the base overloads, so rows get keys 0, 1, 2
 * and so on in the order they are added.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using UniRx;

/// <summary>
/// The base constructor reads PrefabPath before a subclass constructor body runs, so overrides must
/// not depend on anything set in that body.
/// </summary>
public abstract class DebugScrollViewColumnBase
{
	public Transform Tr { get; private set; }
	public Text LabelText { get; private set; }
	public virtual string Label
	{
		get { return LabelText.text; }
		set { LabelText.text = value; }
	}

	protected abstract string PrefabPath { get; }

	public DebugScrollViewColumnBase(Transform parent, string text)
	{
		// The prefab must load and must have a child named "Text", because the next line reads
		// that child.
		Tr = DebugResourceLoader.LOAD_AND_INSTANTIATE_OR_NULL(PrefabPath, parent, false, true);
		LabelText = Tr.GetChildComponent<Text>("Text");
		LabelText.text = text;
	}

	/// <summary>
	/// Refreshes the shown value from its source. Each subclass decides what that source is.
	/// </summary>
	public abstract void ReloadValue();
}

public abstract class DebugScrollViewColumnBase<T> : DebugScrollViewColumnBase
{
	protected Func<T> Get { get; private set; }
	protected Action<T> Set { get; private set; }
	public abstract T Value { get; set; }

	public DebugScrollViewColumnBase(Transform parent, string text, Action<T> setter = null, Func<T> getter = null) : base(parent, text)
	{
		Get = getter;
		Set = setter;
	}

	/// <summary>
	/// Catches any exception thrown by Value and returns default(T) instead. For example, a field
	/// whose text does not parse gives 0 for int.
	/// </summary>
	public T GetValueOrDefault()
	{
		try { return Value; }
		catch { return default(T); }
	}

	public override void ReloadValue()
	{
		// With no getter, the control keeps whatever it already shows.
		if (Get != null) { Value = Get(); }
	}
}

public abstract class DebugScrollViewColumnBase<T, U> : DebugScrollViewColumnBase<T> where U : Component
{
	CachedComponentFinder<U> component_ = new CachedComponentFinder<U>(string.Empty);
	/// <summary>
	/// Looks up the first U among Tr's children, using the cached finder created with an empty
	/// name.
	/// </summary>
	public U Column { get { return component_.GetComponentInChildren(Tr); } }

	public DebugScrollViewColumnBase(Transform parent, string text, Action<T> setter, Func<T> getter) : base(parent, text, setter, getter) { }
}

public class DebugScrollViewColumnButton : DebugScrollViewColumnBase
{
	CachedComponentFinder<Button> component_ = new CachedComponentFinder<Button>(string.Empty);
	protected override string PrefabPath { get { return "_Common/Default/DebugButton"; } }
	public Button Column { get { return component_.GetComponentInChildren(Tr); } }

	public DebugScrollViewColumnButton(Transform parent, string text, Action onClick) : base(parent, text)
	{
		if (onClick != null) { Column.onClick.AddListener(() => onClick()); }
	}

	public override void ReloadValue() { }
}

public class DebugScrollViewColumnDropdown<T> : DebugScrollViewColumnBase<T, Dropdown>
{
	public readonly T[] options_;

	/// <summary>
	/// Each option is labelled with its ToString(). The setter gets the option at the chosen index,
	/// not the index itself.
	/// </summary>
	public DebugScrollViewColumnDropdown(Transform parent, string text, Action<T> setter, Func<T> getter, T[] options, T seed = default(T)) : base(parent, text, setter, getter)
	{
		options_ = options;
		Column.options = options.Select(o => new Dropdown.OptionData() { text = o.ToString() }).ToList();
		if (setter != null) { Column.onValueChanged.AddListener(i => setter(options[i])); }
		// If seed is not among the options, FindIndex gives -1 and Max turns that into 0. For
		// example, options {A,B,C} with seed D select A.
		Column.value = Mathf.Max(0, options.FindIndex(x => x.Equals(seed)));
	}

	protected override string PrefabPath { get { return "_Common/DebugScrollView/DebugDropdown"; } }
	public override T Value
	{
		get { return options_[Column.value]; }
		// A value that is not among the options selects the first option.
		set { Column.value = Mathf.Max(0, options_.FindIndex(value)); }
	}
}

public class DebugScrollViewColumnField<T> : DebugScrollViewColumnBase<T, InputField>
{
	public DebugScrollViewColumnField(Transform parent, string text, Action<T> setter, Func<T> getter, InputField.ContentType type) : base(parent, text, setter, getter)
	{
		Column.contentType = type;
		// Every text edit is parsed with ParsePrimitive and passed to the setter, so partly typed
		// text reaches the setter too.
		if (setter != null) { Column.onValueChanged.AddListener(s => setter(s.ParsePrimitive<T>())); }
	}

	protected override string PrefabPath { get { return "_Common/DebugScrollView/DebugField"; } }
	public override T Value
	{
		get { return Column.text.ParsePrimitive<T>(); }
		set { Column.text = value.ToString(); }
	}
	/// <summary>
	/// True only when the input text is not empty.
	/// </summary>
	public bool HasValue { get { return !Column.text.IsNullOrEmpty(); } }
}

public class DebugScrollViewColumnLabel : DebugScrollViewColumnBase
{
	protected override string PrefabPath { get { return "_Common/DebugScrollView/DebugLabel"; } }
	Func<string> Get { get; set; }

	public DebugScrollViewColumnLabel(Transform parent, string text, Func<string> get) : base(parent, text) { Get = get; }

	/// <summary>
	/// The getter's result replaces the whole label text.
	/// </summary>
	public override void ReloadValue()
	{
		if (Get != null) { Label = Get(); }
	}
}

/// <summary>
/// Keeps an int clamped to Min..Max and shows it in the label as "text(value)". For example, with
/// seed 5, delta 3 and max 7, pressing Plus gives 8, which is clamped to 7, and the setter receives
/// 7.
/// </summary>
public class DebugScrollViewColumnPlusMinusButton : DebugScrollViewColumnBase<int>
{
	protected override string PrefabPath { get { return "_Common/DebugScrollView/DebugPlusMinusBtn"; } }
	ReactiveProperty<int> value_ = new ReactiveProperty<int>();
	ReactiveProperty<string> label_ = new ReactiveProperty<string>();
	public override int Value { get { return value_.Value; } set { value_.Value = Mathf.Clamp(value, Min, Max); } }
	public override string Label { get { return label_.Value; } set { label_.Value = value; } }
	public int Delta { get; set; }
	public int Min { get; set; }
	public int Max { get; set; }
	CachedComponentFinder<Button> cachedPlusButton_ = new CachedComponentFinder<Button>("Plus");
	CachedComponentFinder<Button> cachedMinusButton_ = new CachedComponentFinder<Button>("Minus");
	public Button PlusButton { get { return cachedPlusButton_.GetComponent(Tr); } }
	public Button MinusButton { get { return cachedMinusButton_.GetComponent(Tr); } }

	public DebugScrollViewColumnPlusMinusButton(Transform parent, string text, int seed, int delta, int min, int max, Action<int> setter = null, Func<int> getter = null) : base(parent, text, setter, getter)
	{
		Delta = delta;
		Min = min;
		Max = max;
		// Min and Max must be assigned first, because Value clamps against them and both are 0
		// until set.
		Value = seed;
		// The Value setter has already clamped the value before setter is called, so setter only
		// ever sees a value in range.
		PlusButton.onClick.AddListener(() => { Value += Delta; if (setter != null) { setter(Value); } });
		MinusButton.onClick.AddListener(() => { Value -= Delta; if (setter != null) { setter(Value); } });
		// Stores the plain title in label_. UpdateLabel builds the shown text from it, so the
		// value is not added twice.
		Label = text;
		// A UniRx ReactiveProperty pushes its current value when subscribed to, so UpdateLabel
		// runs right away. After that it runs only when the value or the title changes.
		value_.DistinctUntilChanged().Subscribe(_ => UpdateLabel());
		label_.DistinctUntilChanged().Subscribe(_ => UpdateLabel());
	}

	void UpdateLabel()
	{
		LabelText.text = string.Format("{0}({1})", Label, Value);
	}
}

public class DebugScrollViewColumnSlider : DebugScrollViewColumnBase<float, Slider>
{
	protected override string PrefabPath { get { return "_Common/DebugScrollView/DebugSlider"; } }
	public override float Value { get { return Column.value; } set { Column.value = value; } }
	public virtual float MaxValue { get { return Column.maxValue; } set { Column.maxValue = value; } }
	public virtual float MinValue { get { return Column.minValue; } set { Column.minValue = value; } }

	/// <summary>
	/// Integer mode is set before the bounds. The label is rewritten to "text(value)" on every
	/// change, and the setter is passed to N along with the new value.
	/// </summary>
	public DebugScrollViewColumnSlider(Transform parent, string text, float min, float max, bool isInteger, Action<float> setter, Func<float> getter) : base(parent, text, setter, getter)
	{
		Column.wholeNumbers = isInteger;
		MinValue = min;
		MaxValue = max;
		// This writes LabelText directly through the base Label, replacing the title with
		// "text(value)".
		Column.onValueChanged.AddListener(s => { Label = string.Format("{0}({1})", text, s); setter.N(x => x(s)); });
	}
}

public class DebugScrollViewColumnToggle : DebugScrollViewColumnBase<bool, Toggle>
{
	public DebugScrollViewColumnToggle(Transform parent, string text, bool seed, Action<bool> setter, Func<bool> getter) : base(parent, text, setter, getter)
	{
		// The listener is added before the seed is applied. Setting isOn to a different state
		// fires onValueChanged, so the setter can receive the seed.
		if (setter != null) { Column.onValueChanged.AddListener(s => setter(s)); }
		Value = seed;
	}

	protected override string PrefabPath { get { return "_Common/DebugScrollView/DebugToggle"; } }
	public override bool Value
	{
		get { return Column.isOn; }
		set { Column.isOn = value; }
	}
}

public class DebugScrollView : DebugScrollViewBase<int>
{
	/// <summary>
	/// The next row's key equals the number of rows already added. For example, after three rows
	/// the next key is 3.
	/// </summary>
	int Key { get { return Table.Count; } }

	public DebugScrollViewColumnField<T> ADD_FIELD<T>(string text, Action<T> setter = null, Func<T> getter = null, UnityEngine.UI.InputField.ContentType type = UnityEngine.UI.InputField.ContentType.Standard)
	{
		return ADD_FIELD(Key, text, setter, getter, type);
	}

	public DebugScrollViewColumnDropdown<T> ADD_DROPDOWN<T>(string text, Action<T> setter, Func<T> getter, T[] options = null, T seed = default(T))
	{
		return ADD_DROPDOWN(Key, text, setter, getter, options, seed);
	}

	public DebugScrollViewColumnToggle ADD_TOGGLE(string text, Action<bool> setter, Func<bool> getter = null, bool seed = false)
	{
		return ADD_TOGGLE(Key, text, setter, getter, seed);
	}

	public DebugScrollViewColumnToggle ADD_TOGGLE(string text, bool seed = false)
	{
		return ADD_TOGGLE(Key, text, seed);
	}

	public DebugScrollViewColumnButton ADD_BUTTON(string text, Action onClick = null)
	{
		return ADD_BUTTON(Key, text, onClick);
	}

	public DebugScrollViewColumnLabel ADD_LABEL(string text, Func<string> getter = null)
	{
		return ADD_LABEL(Key, text, getter);
	}

	public DebugScrollViewColumnSlider ADD_SLIDER(string text, float min, float max, Action<float> setter, Func<float> getter = null)
	{
		return ADD_SLIDER(Key, text, min, max, setter, getter);
	}

	public DebugScrollViewColumnSlider ADD_SLIDER(string text, int min, int max, Action<int> setter, Func<int> getter = null)
	{
		return ADD_SLIDER(Key, text, min, max, setter, getter);
	}

	public DebugScrollViewColumnPlusMinusButton ADD_PLUS_MINUS_BUTTON(string text, int seed = 0, int delta = 1, int min = int.MinValue, int max = int.MaxValue, Action<int> setter = null, Func<int> getter = null)
	{
		return ADD_PLUS_MINUS_BUTTON(Key, text, seed, delta, min, max, setter, getter);
	}
	public DebugScrollViewColumnBase ADD<T>(string text, Action<T> setter, Func<T> getter = null)
	{
		return ADD(Key, text, setter, getter);
	}

	public DebugScrollViewColumnField<int> ADD(string text, Action<int> setter, Func<int> getter = null)
	{
		return ADD(Key, text, setter, getter);
	}

	public DebugScrollViewColumnField<float> ADD(string text, Action<float> setter, Func<float> getter = null)
	{
		return ADD(Key, text, setter, getter);
	}

	public DebugScrollViewColumnField<double> ADD(string text, Action<double> setter, Func<double> getter = null)
	{
		return ADD(Key, text, setter, getter);
	}

	public DebugScrollViewColumnToggle ADD(string text, Action<bool> setter, Func<bool> getter = null, bool seed = false)
	{
		return ADD(Key, text, setter, getter, seed);
	}

	/// <summary>
	/// Reuses a DebugScrollView already on parent, so calling this twice for the same parent
	/// returns the same view.
	/// </summary>
	public static DebugScrollView Create(Transform parent)
	{
		return parent.GetOrAddComponent<DebugScrollView>();
	}
}
