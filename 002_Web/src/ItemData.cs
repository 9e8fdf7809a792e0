/*
 * Base class for item wrappers. Subclasses override Name, Description, Rarity and LoadIcon, and
 * the base loads the Icon, Frame and Plate sprites lazily. LoadItem resolves an item type and id
 * or amount to a wrapper through UserPossessionData.
 */
using UnityEngine;


public abstract class ItemData
{
    protected ItemData()
    {

    }

    public virtual string Name
    {
        get { return "None"; }
    }

    public virtual string Description
    {
        get { return "None"; }
    }

    public Sprite Icon
    {
        get
        {
            if (!IconLoaded)
            {
                LoadIcon();
            }
            return IconImpl;
        }
    }
    protected Sprite IconImpl { get; set; }


    public Sprite Frame
    {
        get
        {
            if (!IconLoaded)
            {
                LoadIcon();
            }
            return FrameImpl;
        }
    }
    protected Sprite FrameImpl { get; set; }

    public Sprite Plate
    {
        get
        {
            if (!IconLoaded)
            {
                LoadIcon();
            }
            return PlateImpl;
        }
    }
    protected Sprite PlateImpl { get; set; }

    public virtual RarityValue.Type Rarity
    {
        get { return RarityValue.Type.None; }
    }

    protected virtual void LoadIcon()
    {
    }

    private bool IconLoaded
    {
        // Uses Unity object truthiness, so a destroyed sprite counts as missing. If LoadIcon sets
        // none of the three sprites, every access calls LoadIcon again.
        get { return IconImpl || FrameImpl || PlateImpl; }
    }

    public static ItemData LoadItem(ItemType type, int idOrAmount)
    {
        return UserPossessionData.LoadItemData(type, idOrAmount);
    }
}
