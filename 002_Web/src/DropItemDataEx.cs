/*
 * Adds CreateCache to DropItemData, which forwards to QuestItemCacheData.Create.
 */
using UnityEngine;


public static class DropItemDataEx
{
    public static QuestItemCacheData CreateCache(this DropItemData self)
    {        
        return QuestItemCacheData.Create(self);
    }
}
