/*
 * Holds one grace effect whose values are tallied separately for each of seven target ranges, and
 * draws each range's messages in turn. The constructor creates one MenuGraceMatchingEffectRange
 * per range, all sharing one sentence bundle. MenuGraceMatchingEffectList feeds values into them
 * through InfoList before CreateMessage is called.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class MenuGraceMatchingEffectList
{
  public class RangeValueData : Data
  {
    public RangeValueData(GraceEffect id, MenuGraceMatchingEffectRange.SentenceBundle bundle) : base(id)
    {
      // The add order fixes the display order, All first and Id last. Each range id appears once,
      // so a Find by RangeId hits a single entry.
      InfoList = new List<MenuGraceMatchingEffectRange>();
      InfoList.Add(new MenuGraceMatchingEffectRange(GraceEffectRange.All, bundle));
      InfoList.Add(new MenuGraceMatchingEffectRange(GraceEffectRange.Element, bundle));
      InfoList.Add(new MenuGraceMatchingEffectRange(GraceEffectRange.Equipment, bundle));
      InfoList.Add(new MenuGraceMatchingEffectRange(GraceEffectRange.Rarity, bundle));
      InfoList.Add(new MenuGraceMatchingEffectRange(GraceEffectRange.Tribe, bundle));
      InfoList.Add(new MenuGraceMatchingEffectRange(GraceEffectRange.Event, bundle));
      InfoList.Add(new MenuGraceMatchingEffectRange(GraceEffectRange.Id, bundle));
    }

    public List<MenuGraceMatchingEffectRange> InfoList { get; private set; }

    public override void CreateMessage(Transform parent, GameObject rangeOrg, GameObject effectOrg, string effectMsg)
    {
      foreach (MenuGraceMatchingEffectRange info in InfoList)
      {
        info.CreateMessage(parent, rangeOrg, effectOrg: effectOrg, effectMsg: effectMsg);
      }
    }
  }
}
