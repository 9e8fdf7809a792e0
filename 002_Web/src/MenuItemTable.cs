/*
 * On Awake, creates a milestone header named ItemTableMilestone and instantiates the cached item
 * list select prefab under this object, attaching a MenuItemTableSelect to drive it. Milestone and
 * Title expose the header and return valid values only after Awake has run.
 */
using UnityEngine;
using TMPro;
using starling;

public class MenuItemTable : MonoBehaviour
{
    private MenuMilestone milestone_ = null;
    private CachedGameObject cacheObj_ = new CachedGameObject("UI/Map/Item/ItemListSelect");

    //========================================================================
    // プロパティ
    //========================================================================
    
    /// <summary>アイテムテーブルの制御</summary>
    private MenuItemTableSelect Controller { get; set; }

    public MenuMilestone Milestone { get { return milestone_; } }
    public TextMeshProUGUI Title { get { return milestone_.Title; } }
    
    //========================================================================
    // イベントメッセージ
    //========================================================================
    
    private void Awake()
    {
        this.milestone_ = new MenuMilestone(this.transform, "ItemTableMilestone");
        // The instance takes the prefab's own name.
        GameObject obj = MenuInstantiateObject.Instantiate(this.transform, this.cacheObj_.I, this.cacheObj_.I.name);
        this.Controller = obj.AddComponent<MenuItemTableSelect>();
    }
}
