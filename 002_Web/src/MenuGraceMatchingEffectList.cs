/*
 * Collects the totals of every matching grace by effect, ready to be drawn as a list. The
 * constructor fixes one entry per supported effect: five are tallied per range and two are counted
 * by rank. Add routes each grace's values to its entry, and DataList is then walked in constructor
 * order to draw the messages.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class MenuGraceMatchingEffectList
{
  private List<Data> list_;

  public MenuGraceMatchingEffectList(MenuGraceMatchingEffectRange.SentenceBundle bundle)
  {
    list_ = new List<Data>();
    list_.Add(new RangeValueData(GraceEffect.IncreaseDamage, bundle));
    list_.Add(new RangeValueData(GraceEffect.DecreaseDamage, bundle));
    list_.Add(new RangeValueData(GraceEffect.RiseSpecialGauge, bundle));
    list_.Add(new RangeValueData(GraceEffect.RecoverHPAfterBattle, bundle));
    list_.Add(new RangeValueData(GraceEffect.RecoverSPAfterBattle, bundle));
    list_.Add(new RankData(GraceEffect.RiseComboCoefficent));
    list_.Add(new RankData(GraceEffect.ExpandMapScaling));
  }

  public List<Data> DataList { get { return list_; } }

  public void Add(GraceEffect effectId, int effectVal, GraceEffectRange rangeId, int rangeVal)
  {
    // An effect that was not created in the constructor is not found, and its grace is ignored.
    Data data = list_.Find(item => item.EffectId == effectId);
    if (data == null)
      return;

    switch (effectId)
    {
    // These two effects only count occurrences, so effectVal, rangeId and rangeVal are not used
    // for them.
    case GraceEffect.RiseComboCoefficent:
    case GraceEffect.ExpandMapScaling:
      AddRankData(data);
      break;
    default:
      AddRangeValueData(data, effectVal, rangeId, rangeVal);
      break;
    }
  }

  private void AddRankData(Data data)
  {
    // The cast guards against an entry whose type does not match the branch chosen in Add.
    RankData rankData = data as RankData;
    if (rankData == null)
      return;

    rankData.Rank = (rankData.Rank) + 1;
  }

  private void AddRangeValueData(Data data, int effectVal, GraceEffectRange rangeId, int rangeVal)
  {
    RangeValueData valData = data as RangeValueData;
    if (valData == null)
      return;

    MenuGraceMatchingEffectRange range = valData.InfoList.Find(val => val.RangeId == rangeId);
    if (range == null)
      return;

    range.AddValue(rangeVal, effectVal);
  }
}
