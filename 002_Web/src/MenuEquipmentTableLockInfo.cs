/*
 * Lock/favorite part of a plate. CreateObject builds the "Lock" object from the given prefab,
 * caches the favorite icon and shows it to match the entry's Favorite flag, which SetFavorite
 * re-reads later. fav_ is only assigned in CreateObject, so CreateObject must run before
 * SetFavorite.
 */
using UnityEngine;

public class MenuEquipmentTableLockInfo : MenuEquipmentTableInfo
{
    private GameObject fav_;

    public MenuEquipmentTableLockInfo(Transform parent, MenuEquipmentInfo equipmentInfo)
            : base(parent, equipmentInfo)
    { }

    public void CreateObject(GameObject origin, Vector2 size)
    {
        base.CreateObject(origin, "Lock", size);
        GameObject table = GetObject();
        fav_ = table.transform.Find("Layout/Fav").gameObject;
        SetFavorite();
        GameObject lockObj = table.transform.Find("Layout/Lock").gameObject;
        // The lock icon is always hidden here.
        lockObj.SetActive(false);
    }

    public void SetFavorite()
    {
        fav_.SetActive(EquipmentInfo.EquipmentData.Favorite);
    }
}
