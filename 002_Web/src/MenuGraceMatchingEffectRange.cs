/*
 * Tallies one effect's values for a single target range and turns them into message rows. The
 * constructor picks a MenuGraceEffectRangeBase subclass from the range id. AddValue and
 * CreateMessage later switch on the same id and cast range_ back to that subclass; the cast
 * matches because rangeId_ is set only once. The shared SentenceBundle supplies the range-level
 * message format, plus the wording for the categories that need it.
 */
using UnityEngine;

public class MenuGraceMatchingEffectRange
{
  /// <summary>
  /// Fixed sentence data shared by every range of every effect. range_ is read for every range,
  /// while the other four fields are each read only by their own range.
  /// </summary>
  public class SentenceBundle
  {
    public MenuGraceEffectRangeFixedSentenceData range_;
    public MenuEquipmentFixedSentenceData equipment_;
    public MenuElementFixedSentenceData element_;
    public MenuRarityFixedSentenceData rarity_;
    public MenuTribeFixedSentenceData tribe_;
  }
  private GraceEffectRange rangeId_;
  private MenuGraceEffectRangeBase range_;
  private SentenceBundle sentence_;

  public MenuGraceMatchingEffectRange(GraceEffectRange id, SentenceBundle bundle)
  {
    sentence_ = bundle;
    rangeId_ = id;
    // An id outside these seven cases leaves range_ null.
    switch (rangeId_)
    {
    case GraceEffectRange.All:
      range_ = new MenuGraceEffectRangeAll();
      break;
    case GraceEffectRange.Element:
      range_ = new MenuGraceEffectRangeElement();
      break;
    case GraceEffectRange.Equipment:
      range_ = new MenuGraceEffectRangeEquipment();
      break;
    case GraceEffectRange.Event:
      range_ = new MenuGraceEffectRangeEvent();
      break;
    case GraceEffectRange.Id:
      range_ = new MenuGraceEffectRangeId();
      break;
    case GraceEffectRange.Rarity:
      range_ = new MenuGraceEffectRangeRarity();
      break;
    case GraceEffectRange.Tribe:
      range_ = new MenuGraceEffectRangeTribe();
      break;
    }
  }

  public GraceEffectRange RangeId { get { return rangeId_; } }

  public void AddValue(int rangeVal, int effectVal)
  {
    switch (rangeId_)
    {
    case GraceEffectRange.All:
      // The All range keeps a single total, so only effectVal is added and rangeVal is dropped.
      GetRangeInfo<MenuGraceEffectRangeAll>().Add(effectVal);
      break;
    case GraceEffectRange.Element:
      GetRangeInfo<MenuGraceEffectRangeElement>().Add(rangeVal, effectVal);
      break;
    case GraceEffectRange.Equipment:
      GetRangeInfo<MenuGraceEffectRangeEquipment>().Add(rangeVal, effectVal);
      break;
    case GraceEffectRange.Event:
      GetRangeInfo<MenuGraceEffectRangeEvent>().Add(rangeVal, effectVal);
      break;
    case GraceEffectRange.Id:
      GetRangeInfo<MenuGraceEffectRangeId>().Add(rangeVal, effectVal);
      break;
    case GraceEffectRange.Rarity:
      GetRangeInfo<MenuGraceEffectRangeRarity>().Add(rangeVal, effectVal);
      break;
    case GraceEffectRange.Tribe:
      GetRangeInfo<MenuGraceEffectRangeTribe>().Add(rangeVal, effectVal);
      break;
    }
  }

  public void CreateMessage(Transform parent, GameObject rangeOrg, GameObject effectOrg, string effectMsg)
  {
    // The range-level format is looked up by range id once and handed to whichever subclass draws
    // the rows.
    string rangeFormat = sentence_.range_.GetFormat(rangeId_);

    switch (rangeId_)
    {
    case GraceEffectRange.All:
      GetRangeInfo<MenuGraceEffectRangeAll>().CreateMessage(parent, rangeOrg, effectOrg, rangeFormat, effectMsg);
      break;
    case GraceEffectRange.Element:
      // Element, Equipment, Rarity and Tribe also receive their category sentence data from the
      // bundle. All, Event and Id receive only the two formats.
      GetRangeInfo<MenuGraceEffectRangeElement>().CreateMessage(parent, rangeOrg, effectOrg, sentence_.element_, rangeFormat, effectMsg);
      break;
    case GraceEffectRange.Equipment:
      GetRangeInfo<MenuGraceEffectRangeEquipment>().CreateMessage(parent, rangeOrg, effectOrg, sentence_.equipment_, rangeFormat, effectMsg);
      break;
    case GraceEffectRange.Event:
      GetRangeInfo<MenuGraceEffectRangeEvent>().CreateMessage(parent, rangeOrg, effectOrg, rangeFormat, effectMsg);
      break;
    case GraceEffectRange.Id:
      GetRangeInfo<MenuGraceEffectRangeId>().CreateMessage(parent, rangeOrg, effectOrg, rangeFormat, effectMsg);
      break;
    case GraceEffectRange.Rarity:
      GetRangeInfo<MenuGraceEffectRangeRarity>().CreateMessage(parent, rangeOrg, effectOrg, sentence_.rarity_, rangeFormat, effectMsg);
      break;
    case GraceEffectRange.Tribe:
      GetRangeInfo<MenuGraceEffectRangeTribe>().CreateMessage(parent, rangeOrg, effectOrg, sentence_.tribe_, rangeFormat, effectMsg);
      break;
    }
  }

  private T GetRangeInfo<T>() where T : MenuGraceEffectRangeBase
  {
    // Returns null when range_ is not a T. Callers pick T from the same rangeId_ switch that the
    // constructor used, so the types line up.
    return range_ as T;
  }
}
