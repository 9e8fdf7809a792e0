using System;
using System.IO;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;

public class DebugMapLocalSaveDataEditor : DebugPage 
{
    private MapLocalCacheData       singleCache_;
    private MapMultiLocalCacheData  multiCache_;
    
    public DebugMapLocalSaveDataEditor()
    {
    }
    
    public override string Name
    {
        get
        {
            return "マップ中断データ";
        }
    }

    private MapLocalCacheDataBase ValidCache
    {
        get
        {
            return singleCache_ ?? multiCache_ as MapLocalCacheDataBase;
        }
    }

    void Start()
    {
        var table = DebugScrollView.Create(this.transform);
        if(ValidCache == null)
        {
            table.ADD_LABEL("中断データは存在しません");
            return;
        }

        table.ADD_BUTTON("パーティーを全滅させる", () =>
        {
        });
    }
    
    
    [Conditional("TL_DEBUG")]
    private static void ALL_CHARA_DIED(MapLocalCacheDataBase cache)
    {
        CHARA_FOREACH(cache, (chara) => {
#if TL_DEBUG
            chara.EntityState = CharaEntityState.Dieing;
            chara.Hitpoint = ValueObject<int>.Zero;
#endif
        });
    }

    [Conditional("TL_DEBUG")]
    private static void CHARA_FOREACH(MapLocalCacheDataBase cache, Action<MapLocalCharaCacheData> action)
    {
        if(cache == null || cache.Party == null)
        {
            return;
        }
#if TL_DEBUG
        cache.Party.Map(x => x.Map(p => p.Troop)).RemoveNull().ForEach(troop =>
        {
            troop.Enemies.ForEach(action);
            troop.Members.ForEach(action);
        });
#endif
    }

    [Conditional("TL_DEBUG")]
    private static void SAVE_CACHE(MapLocalCacheDataBase cache)
    {
        switch (cache)
        {
            case MapLocalCacheData single:
            {
#if TL_DEBUG
                SaveLoadUtility.SaveMapLocalOneTime(single);
#endif
                break;
            }
            case MapMultiLocalCacheData multi:
            {
#if TL_DEBUG
                SaveLoadUtility.SaveMapLocalMultiTime(multi);
#endif
                break;
            }
        }
    }
}
