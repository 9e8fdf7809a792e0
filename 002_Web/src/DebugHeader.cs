/*
 * Turns the children of a contents object into tabs. Each child gets one toggle, spawned from a
 * toggle prefab into the LayoutGroup child and joined to a shared ToggleGroup; the toggle shows or
 * hides its page and reports its index through OnSelectedTabAsObservable. Tabs keeps toggle and
 * page pairs in creation order, and that order is the index used by SelectTab and SelectedTab.
 * Start must run first, because CreateTab does nothing until storage_ exists. AddContent and
 * AddContents add pages later, the latter as a nested header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SerializableCollections;
using UniRx;
using UniRx.Triggers;

public class DebugHeader : MonoBehaviour 
{
	[SerializeField]
	private GameObject contents_;
	[SerializeField]
	private Toggle tabPrefab_;

	private Subject<int> onSelectedTab_ = new Subject<int>();
	private ActivatableObjectStorage<Toggle> storage_;

	private CachedComponentFinder<ToggleGroup> cachedToggleGroup_ = new CachedComponentFinder<ToggleGroup>(string.Empty);

	public GameObject Contents
	{
		get
		{
			return contents_;
		}
	}

	private List<Pair<Toggle, GameObject>> Tabs
	{
		get;
		set;
	}

	public IObservable<int> OnSelectedTabAsObservable()
	{
		return onSelectedTab_.AsObservable();
	}

	private ToggleGroup TglGroup
	{
		get
		{
			return cachedToggleGroup_.GetComponentInChildren(this.transform);
		}
	}
	
	private void Start()
	{
		if(contents_ == null)
		{
			return;
		}
		GridLayoutGroup layoutGroup = this.transform.Find("LayoutGroup").GetComponent<GridLayoutGroup>();
		// A tabPrefab_ assigned in the inspector takes priority over the shared resource.
		Toggle toggle = tabPrefab_ != null ? tabPrefab_ : DebugResourceLoader.LOAD_OR_NULL<Toggle>("_Common/TabGroup/DebugHeaderToggle");
		storage_ = new ActivatableObjectStorage<Toggle>(toggle, layoutGroup.transform);
		CreateTabs();
	}

	private void CreateTabs()
	{
        Tabs = new List<Pair<Toggle, GameObject>>();
        foreach (int index in Enumerable.Range(0, contents_.transform.childCount))
		{
			GameObject go = contents_.transform.GetChild(index).gameObject;
			// Only the first child starts selected and visible; the others start hidden.
			CreateTab(go, index == 0);
		}
	}

	private void CreateTab(GameObject target, bool isOn)
	{
		if(storage_ == null)
		{
			return;
		}
		var ob = storage_.Spawn();
		Toggle toggle = ob.I;
		toggle.group = TglGroup;
		// Clears earlier listeners on the spawned toggle before binding it to this page.
		toggle.onValueChanged.RemoveAllListeners();
		toggle.onValueChanged.AddListener((e) => OnValueChanged(e, toggle, target));
		toggle.isOn = isOn;
		target.SetActive(isOn);
		toggle.transform.GetComponentInChildren<Text>().text = target.GetComponent<DebugPage>().N(target.name, n => n.Name);
		Tabs.Add(new Pair<Toggle, GameObject>(toggle, target));
	}

	private void OnValueChanged(bool isOn, Toggle toggle, GameObject target)
	{
		target.SetActive(isOn);
		if(isOn)
		{
			// The index is this toggle's position in Tabs; -1 (not found) sends nothing.
			int index = Tabs.FindIndex((x) => x.First == toggle);
			if(index >= 0)
			{
				onSelectedTab_.OnNext(index);
			}
		}
	}

	public void SelectTab(int index)
	{
		if(Tabs.Count > index && index >= 0)
		{
			Tabs[index].First.isOn = true;
		}
	}

	public int SelectedTab()
	{
		// Returns the first tab whose page is active, or -1 when none is.
		return Tabs.FindIndex((x) => x.Second.activeSelf);
	}

    public T AddContent<T>(string objectName = null) where T : Component
    {
        GameObject go = AddContent(typeof(T), objectName);
        if (go == null)
            return null;
        return go.GetComponent<T>();
    }

    public GameObject AddContent(Type type, string objectName = null)
    {
        if (this.contents_ == null)
            return null;
        // The new object gets a RectTransform plus the requested component. It is named after the
        // type unless a name is given.
        GameObject go = GameObjectEx.NewGameObject(objectName ?? type.Name, contents_.transform, false, new Type[] { typeof(RectTransform), type });

        NoPadding(go.GetComponent<RectTransform>());

        CreateTab(go.gameObject, false);
        return go;
    }

    public DebugHeader AddContents(string tabName, params Type[] types)
    {
        if (this.contents_ == null)
            return null;
        GameObject go = null;
        DebugResourceLoader.LOAD_AND_INSTANTIATE(ref go, "_Common/TabGroup/TabGroup", contents_.transform, false, true);
        if (go == null)
            return null;
        go.gameObject.name = tabName;
        CreateTab(go.gameObject, false);
        var header = go.GetComponentInChildren<DebugHeader>();
        if (types.LengthOrDefault() > 0)
        {
            // Skip(1) followed by the first value fires on the nested header's second Update. By
            // then its Start has run and built storage_, so the tabs can actually be created.
            header.UpdateAsObservable().Skip(1).FirstOrDefault().Subscribe(_ =>
            {
                header.AddContents(types);
            });
        }
        // Returns the nested header, not this one, so callers fill the new level.
        return header;
    }

    private void AddContents(Type[] types)
    {
        foreach (var type in types)
        {
            AddContent(type);
        }
        // Pages added here start hidden, so the page of the tab that is on is shown again.
        if (Tabs != null)
        {
            int index = Tabs.FindIndex(x => x.First.isOn);
            if (index >= 0)
            {
                if (!Tabs[index].Second.activeSelf)
                {
                    Tabs[index].Second.SetActive(true);
                }
            }
        }
    }

    private static void NoPadding(RectTransform rect)
    {
        if (rect == null)
            return;
        // Zero offsets with anchors from 0 to 1 stretch the page to fill its parent exactly.
        rect.offsetMin = rect.offsetMax = Vector2.zero;
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
    }
}
