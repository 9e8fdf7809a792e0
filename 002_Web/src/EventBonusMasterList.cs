/*
 * Keeps the bonus rows of one event split into two lists. The valid list holds rows whose
 * yaorozuId_ matches a MasterId among the user's YaorozuList entries, and the invalid list holds
 * the rest. Add picks the side when a row arrives. The queries that use ValidDataList first call
 * CheckMove2ValidData, which moves newly matched rows from invalid to valid, so a character
 * obtained after loading starts counting without a reload. No code here moves a row back from
 * valid to invalid.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 一つの種類のキャラボーナスリスト
/// </summary>
public class EventBonusMasterList
{
    public EventBonusMasterList()
    {
        ValidDataList = new List<EventBonusMasterData>();
        InvalidDataList = new List<EventBonusMasterData>();
    }

    /// <summary>
    /// 持っている御霊のリスト
    /// </summary>
    private static IEnumerable<MenuCharacterData> HavingYaorozus
    {
        get
        {
            // The loaded user's YaorozuList is read on every access, so each check sees the
            // current collection.
            return LoadUserData.User.YaorozuList.Values;
        }
    }

    /// <summary>
    /// 有効になっているボーナス
    /// </summary>
    private List<EventBonusMasterData> ValidDataList
    {
        get;
        set;
    }

    /// <summary>
    /// 無効になっているボーナス
    /// </summary>
    private List<EventBonusMasterData> InvalidDataList
    {
        get;
        set;
    }

    public void Add(EventBonusMasterData masterData)
    {
        //御霊持っているかどうかで判定する
        if (HavingYaorozus.Any(x => x.Data.MasterId == masterData.yaorozuId_))
        {
            ValidDataList.Add(masterData);
        }
        else
        {
            InvalidDataList.Add(masterData);
        }
    }

    /// <summary>
    /// This scans the owned characters once for each invalid row, and it has to run before
    /// ValidDataList is read so that newly owned characters are counted.
    /// </summary>
    private void CheckMove2ValidData()
    {
        //無効なボーナスのうち、キャラを持つようになったものを有効側へ移す
        InvalidDataList.TransferAll(
            data =>
            {
                return HavingYaorozus.Any(x => x.Data.MasterId == data.yaorozuId_);
            }
            ,
            ValidDataList
        );
    }

    /// <summary>
    /// 二倍ドロップ確率を取得する
    /// </summary>
    public int GetDoubleDropPercent(string aragamiId)
    {
        // Example: two valid rows with doubleDropPer_ 10 and 20, whose aragami_ both contain the
        // id, sum to 30; invalid rows add nothing.
        CheckMove2ValidData();
        return ValidDataList.Where(x => x.aragami_.Contains(aragamiId)).Sum(x => x.doubleDropPer_);
    }

    /// <summary>
    /// 素材のIdのリストを取得する
    /// </summary>
    public List<int> GetMaterialIdList()
    {
        // Both valid and invalid rows are used, and ownership does not change the combined set, so
        // CheckMove2ValidData is not needed here.
        List<EventBonusMasterData> tmpList = new List<EventBonusMasterData>();
        tmpList.AddRange(ValidDataList);
        tmpList.AddRange(InvalidDataList);

        //idの昇順でソートする
        tmpList.Sort((a, b) =>
        {
            return MenuProperty.Ascending(a.id_, b.id_);
        });

        // Each material appears once, in order of first appearance across the rows sorted by id.
        // Example: row id 2 with [5, 7] and row id 1 with [7] give [7, 5].
        List<int> retList = new List<int>();
        foreach (var data in tmpList)
        {
            foreach (var materialId in data.materials_)
            {
                if (!retList.Contains(materialId))
                {
                    retList.Add(materialId);
                }
            }
        }

        return retList;
    }

    /// <summary>
    /// 素材の加算値
    /// </summary>
    public int GetMaterialAddValue(int materialId)
    {
        CheckMove2ValidData();
        // Values are summed over the valid rows that list the material and the total is floored,
        // so a total of 3.8 returns 3.
        var sum = ValidDataList.
            Where(data => data.materials_.Contains(materialId)).
            Sum(val => val.materialAddValue_);

        //小数点以下切り捨て
        return Mathf.FloorToInt(sum);
    }

    /// <summary>
    /// 合計ポイントアップ率を取得する
    /// </summary>
    public int GetTotalPointUpPercent()
    {
        CheckMove2ValidData();
        // Only rows with an owned character count; invalid rows contribute 0 percent.
        return ValidDataList.Sum(data => data.pointUpPer_);
    }

    /// <summary>
    /// ボーナスキャラの情報を取得する
    /// </summary>
    public List<EventBonusCharacterInfo> GetBonusCharacterInfo()
    {
        CheckMove2ValidData();
        var ret = new List<EventBonusCharacterInfo>();
        // Both lists are reported, marked true or false, and then ordered by master id, so valid
        // and invalid entries interleave.
        ValidDataList.ForEach(data => ret.Add(new EventBonusCharacterInfo(data, true)));
        InvalidDataList.ForEach(data => ret.Add(new EventBonusCharacterInfo(data, false)));
        ret.Sort((a, b) =>
        {
            return MenuProperty.Ascending(a.BonusMasterId, b.BonusMasterId);
        });

        return ret;
    }
}
