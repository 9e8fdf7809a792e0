/*
 * Abstract base for map item-use dialogs built on OKDialog. CreateAnimator loads the dialog
 * prefab, and OnCreateAnimator finds the buttons and ContentSpace by paths under DialogName. Init
 * then instantiates an item icon and finds the text fields through overridable paths, so it
 * depends on ContentSpace having been set. SetupItem activates the animator, calls Init and fills
 * in the fields. The inherited OK button takes the cancel role, and a separate apply button is
 * exposed as OkButton.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Events;

[Serializable]
public abstract class MapItemUseDialog : OKDialog
{
    protected abstract string DialogName { get; }
    protected Transform ContentSpace { get; set; }

    virtual protected string ContentTextPathFromContentSpace {   get { return "TextSpace/Name/TextName";   } }
    virtual protected string DescriptionTextPathFromContentSpace {   get { return "TextSpace/Description/TextDescription";   } }
    virtual protected string NumTextPathFromContentSpace
    {
        get { return "ItemIcon/Count"; }
    }
    virtual protected string WarningTextPathFromContentSpace {   get { return "TxtInfo";   } }
    virtual protected string IconPosPathFromContentSpace {   get{   return "ItemIcon/PosItemIcon";   }   }

    //==========================================================================
    private Image itemIcon_;
    
    private TextMeshProUGUI NameText { get; set; }
    private TextMeshProUGUI DescriptionText { get; set; }
    private TextMeshProUGUI NumText { get; set; }
    private TextMeshProUGUI WarningText { get; set; }
    
    protected Button OkButton { get; private set; }
    /// <summary>
    /// OkButton in this class hides the base property, so base.OkButton here refers to the cancel
    /// button.
    /// </summary>
    protected Button CancelButton { get { return base.OkButton; } private set { base.OkButton = value; } }

    public string Warning
    {
        set
        {
            // Null or empty text hides the warning object; nothing happens until Init has found
            // the text.
            if (WarningText != null)
            {
                WarningText.text = value;
                WarningText.gameObject.SetActive(!string.IsNullOrEmpty(value));
            }
        }
    }

    private bool IsInitialized { get { return itemIcon_ != null; } }
    public void Init()
    {
        if (!IsInitialized)
        {
            var icon = (GameObject)Instantiate(ItemIconUtility.IconPrefab, ContentSpace.Find(IconPosPathFromContentSpace), false);
            ItemIconUtility.GetAllComponents(icon.transform, out itemIcon_);

            icon.GetComponent<Button>().N(a => a.enabled = false);

            NumText = ContentSpace.GetChildComponent<TextMeshProUGUI>(NumTextPathFromContentSpace);
            WarningText = ContentSpace.GetChildComponent<TextMeshProUGUI>(WarningTextPathFromContentSpace);
            NameText = ContentSpace.GetChildComponent<TextMeshProUGUI>(ContentTextPathFromContentSpace);
            DescriptionText = ContentSpace.GetChildComponent<TextMeshProUGUI>(DescriptionTextPathFromContentSpace);

            OnInit();
        }
    }

    virtual protected void OnInit()
    {
    }

    virtual public void SetupItem(MapItemData item)
    {
        SetupItem(item.MasterData.Name, item.MasterData.Description, item.Icon, item.Num);
    }

    virtual public void SetupItem(string name, string description, Sprite sprite, int num)
    {
        SetAnimatorActive(true);

        Init();

        NameText.N(t => t.text = name);
        DescriptionText.N(t => t.text = description);

        itemIcon_.N(i => i.sprite = sprite);
        
        NumText.N(t => t.text = num.ToString());
    }

    public void SetOkButton(bool enable, UnityAction onclick)
    {
        // Showing or hiding acts on the button's parent, so its container goes with it; listeners
        // are always cleared so an earlier callback never fires.
        OkButton.transform.parent.gameObject.SetActive(enable);
        OkButton.onClick.RemoveAllListeners();

        if (enable)
        {
            OkButton.onClick.AddListener(onclick);
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        // Drops the apply callback on close, so a later opening without SetOkButton does not reuse
        // it.
        OkButton.onClick.RemoveAllListeners();
    }

    protected override Animator CreateAnimator()
    {
        return ResourceLoader.LoadAndInstantiate<Animator>("Item/MapUseItemDialog", ResourceLoader.DataFolder.MapUI, transform, false, true);
    }

    protected override void OnCreateAnimator()
    {
        var path = string.Format("{0}/Dialog/FooterSpace/BtnSpace/", DialogName);

        var btnParent = transform.Find(path);

        // Cancel is taken from the first child of BtnSpace and apply from the second; reordering
        // those children in the prefab breaks this lookup.
        CancelButton = btnParent.GetChild(0).GetChildComponent<Button>("BtnCancel");
        OkButton = btnParent.GetChild(1).GetChildComponent<Button>("BtnApply");

        // Deactivates the animator whenever the dialog reports it has closed, which reverses
        // SetupItem activating it.
        didClosed_.AddListener(() => SetAnimatorActive(false));

        ContentSpace = transform.Find(DialogName + "/ContentSpace");
    }
}
