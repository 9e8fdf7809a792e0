/*
 * Plays the enhancement result screen for a character. It walks the character's enhance table and,
 * for each entry after the first, builds one plate showing the first stat that differs from the
 * previous entry, placed in consecutive StatusRankNN slots. The plate for the reached rank plays a
 * change animation, lower ranks are shown as already applied, and higher ranks are disabled.
 * Unused arrows and rank overlays up to index 9 are then hidden, a sound plays and the "In"
 * animation runs. CloseCharaEnhanceResult plays "Out" and destroys the plates; both lists are
 * rebuilt on every show.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapActionEnhanceResult
{
    private Transform transform_;
    private GameObject instanceObject_;
    private YaorozuData yaorozu_;

    /// <summary>
    /// Info lists returned by SetupEnhancePlate; clearing them empties each DataList as well.
    /// </summary>
    private List<MenuYaorozuEnhanceInfoDataList> infos_;
    /// <summary>
    /// Plates created by SetupEnhancePlate; the loop reads the last one right after it is added.
    /// </summary>
    private List<EnhancePlateUtility> plateList_;

    public MapActionEnhanceResult(GameObject gameobj)
    {
        instanceObject_ = gameobj;
        transform_ = instanceObject_.transform;
    }

    private CachedComponentFinder<Animator> cachedResultAnimator_ = new CachedComponentFinder<Animator>(string.Empty);
    private Animator ResultAnimator
    {
        get { return cachedResultAnimator_.GetComponent(transform_); }
    }

    public IEnumerator ShowCharaEnhanceResult(YaorozuData yaorozu, EnhanceData enhance)
    {
        yaorozu_ = yaorozu;
        // The previous show's data is cleared before the list is replaced, so nothing from the
        // last result lingers.
        ClearEnhanceInfoList();

        infos_ = new List<MenuYaorozuEnhanceInfoDataList>();
        infos_.Clear();

        ClearEnhancePlateList();

        plateList_ = new List<EnhancePlateUtility>();
        plateList_.Clear();

        // Starts at -1 so the first table entry is used only as a baseline: that pass just raises
        // count to 0.
        int count = -1;
        var statusListRoot = transform_.Find("StatusList");
        var enhanceTable = yaorozu_.StatusExtend.YaorozuStatus.EnhanceData;
        var database = enhanceTable.TableData;
        // Holds the previous entry; each pass compares it with the next one.
        var current = database[0];
        foreach (var i in database)
        {
            if (count < 0)
            {
                count++;
                continue;
            }

            // change marks the reached rank and after marks ranks below it. With reached rank 3:
            // an entry of rank 2 is after, rank 3 is change, and rank 4 is neither and is disabled
            // below.
            var info = SetEnhanceType(GetEnhanceIcon(count), current, i, enhance.MasterData.rank_ == i.MasterData.rank_, (enhance.MasterData.rank_ > i.MasterData.rank_));
            // Reads the last plate added, which SetEnhanceType added on this pass only when it
            // returned non-null.
            if (info != null)
            {
            EnhancePlateUtility current_info = plateList_[plateList_.Count - 1];
            // Pairs the arrow leading into this rank slot with the slot's disabled overlay.
            current_info.SetupDisableInfo(
                statusListRoot.Find(string.Format("Arrow{0:00}", count - 1)),
                statusListRoot.Find(string.Format("StatusRank{0:00}/DisabledParts", count))
            );

            // Only entries above the reached rank are disabled.
            current_info.SetDisable((enhance.MasterData.rank_  < i.MasterData.rank_));
            }

            // Baseline and slot index advance even when no plate was made, so slot numbers stay
            // aligned with table entries.
            current = i;
            count += 1;

            if (info != null)
            {
                infos_.Add(info);
            }
        }

        // 残りのアイコン類を非表示にする
        count--;
        // Example: a four-entry table leaves count at 3, the decrement makes it 2, and the loop
        // hides Arrow02 to Arrow08 and the overlays of StatusRank03 to StatusRank09. A one-entry
        // table drops count to -1, which the guard skips.
        for (; count < 9; count++)
        {
            if (count < 0)
            {
                continue;
            }

            statusListRoot.Find(string.Format("Arrow{0:00}", count)).gameObject.SetActive(false);
            statusListRoot.Find(string.Format("StatusRank{0:00}/DisabledParts", count + 1)).gameObject.SetActive(false);
        }

        AudioManager.PlaySe(Se.SStamp, -1);
        ResultAnimator.gameObject.SetActive(true);
        // Playback of the "In" state is yielded to the caller's coroutine.
        yield return ResultAnimator.PlayUpdate("In", null);
    }

    public IEnumerator CloseCharaEnhanceResult()
    {
        yield return ResultAnimator.PlayUpdate("Out", null);

        // Plates are destroyed only after "Out" has played, so they stay visible during the
        // animation.
        DestoryList();
    }

    public void DestoryList()
    {
        ClearEnhanceInfoList();
        ClearEnhancePlateList();
    }

    /// <summary>
    /// Checks fields in a fixed order: abilities 1 to 3, skills 1 and 2, hp, sp, limit level, hit
    /// count, strength. Only the first field that differs gets a plate. Returns null when the icon
    /// is null, when no field differs, or when the changed ability or skill slot is not valid; in
    /// that last case later fields are not checked.
    /// </summary>
    private MenuYaorozuEnhanceInfoDataList SetEnhanceType(Transform enhanceIcon, EnhanceData current, EnhanceData next, bool change, bool after)
    {
        if (enhanceIcon == null)
        {
            return null;
        }

        MenuYaorozuEnhanceInfoDataList infolist = null;

        if (next.MasterData.ability1_ != current.MasterData.ability1_)
        {
            // AbilityId index 0 pairs with ability1_, and the slot number 1 is passed on to the
            // plate.
            var ability = next.AbilityId[0];
            if (ability.IsValid == true)
            {
                EnhancePlateAbilityUtility.Info info = new EnhancePlateAbilityUtility.Info(ability.Id, ability.IsEvolve, 1);
                infolist = SetupEnhancePlate(enhanceIcon, next, info, change, after);
            }
        }
        else if (next.MasterData.ability2_ != current.MasterData.ability2_)
        {
            var ability = next.AbilityId[1];
            if (ability.IsValid == true)
            {
                EnhancePlateAbilityUtility.Info info = new EnhancePlateAbilityUtility.Info(ability.Id, ability.IsEvolve, 2);
                infolist = SetupEnhancePlate(enhanceIcon, next, info, change, after);
            }
        }
        else if (next.MasterData.ability3_ != current.MasterData.ability3_)
        {
            var ability = next.AbilityId[2];
            if (ability.IsValid == true)
            {
                EnhancePlateAbilityUtility.Info info = new EnhancePlateAbilityUtility.Info(ability.Id, ability.IsEvolve, 3);
                infolist = SetupEnhancePlate(enhanceIcon, next, info, change, after);
            }
        }
        else if (next.MasterData.skill1_ != current.MasterData.skill1_)
        {
            var skill = next.SkillId[0];
            if (skill.IsValid == true)
            {
                EnhancePlateSkillUtility.Info info = new EnhancePlateSkillUtility.Info(skill.Id, skill.IsEvolve, 1);
                infolist = SetupEnhancePlate(enhanceIcon, next, info, change, after);
            }
        }
        else if (next.MasterData.skill2_ != current.MasterData.skill2_)
        {
            var skill = next.SkillId[1];
            if (skill.IsValid == true)
            {
                EnhancePlateSkillUtility.Info info = new EnhancePlateSkillUtility.Info(skill.Id, skill.IsEvolve, 2);
                infolist = SetupEnhancePlate(enhanceIcon, next, info, change, after);
            }
        }
        else if (next.MasterData.hp_ != current.MasterData.hp_)
        {
            // Numeric fields carry the difference; hp going from 100 to 150 shows 50.
            var hp = new EnhancePlateHpUtility.Info(next.MasterData.hp_ - current.MasterData.hp_);
            infolist = SetupEnhancePlate(enhanceIcon, next, hp, change, after);
        }
        else if (next.MasterData.sp_ != current.MasterData.sp_)
        {
            var sp = new EnhancePlateSpUtility.Info(next.MasterData.sp_ - current.MasterData.sp_);
            infolist = SetupEnhancePlate(enhanceIcon, next, sp, change, after);
        }
        else if (next.MasterData.limitLv_ != current.MasterData.limitLv_)
        {
            var limitLevel = new EnhancePlateLimitLevelUtility.Info(next.MasterData.limitLv_ - current.MasterData.limitLv_);
            infolist = SetupEnhancePlate(enhanceIcon, next, limitLevel, change, after);
        }
        else if (next.MasterData.hitNum_ != current.MasterData.hitNum_)
        {
            var hitnum = new EnhancePlateHitNumUtility.Info(next.MasterData.hitNum_ - current.MasterData.hitNum_);
            infolist = SetupEnhancePlate(enhanceIcon, next, hitnum, change, after);
        }
        else if (next.MasterData.strength_ != current.MasterData.strength_)
        {
            var power = new EnhancePlateStrengthUtility.Info(next.MasterData.strength_ - current.MasterData.strength_);
            infolist = SetupEnhancePlate(enhanceIcon, next, power, change, after);
        }

        return infolist;
    }

    /// <summary>
    /// Index 3 gives "StatusList/StatusRank03/PosStatusSpace"; a negative index returns null, which
    /// makes SetEnhanceType return null.
    /// </summary>
    private Transform GetEnhanceIcon(int index)
    {
        if (index < 0)
        {
            return null;
        }

        var finder = new CachedComponentFinder<Transform>(string.Format("StatusList/StatusRank{0:00}/PosStatusSpace", index));
        return finder.GetComponent(transform_);
    }

    /// <summary>
    /// Wraps one info in a new list and marks it set when the rank is reached or passed; change
    /// takes precedence over after. The plate is appended to plateList_, which the caller reads as
    /// its last element.
    /// </summary>
    private MenuYaorozuEnhanceInfoDataList SetupEnhancePlate(Transform enhanceIcon, EnhanceData data, IMenuYaorozuEnhanceInfoData dataInfo, bool change, bool after)
    {
        MenuYaorozuEnhanceInfoDataList infoList = new MenuYaorozuEnhanceInfoDataList();

        infoList.Add(dataInfo);
        infoList.SetInfo(data.MasterData, (change || after));
        EnhancePlateUtility info = dataInfo.MakeEnhancePlate(enhanceIcon, infoList);
        if (change)
        {
            info.StartChange();
        }
        else if (after)
        {
            info.SetAfter();
        }

        plateList_.Add(info);

        return infoList;
    }

    private void ClearEnhanceInfoList()
    {
        // Nothing to clear before the first show.
        if (infos_ == null)
        {
            return;
        }

        foreach (var info in infos_)
        {
            info.DataList.Clear();
        }

        infos_.Clear();
    }

    private void ClearEnhancePlateList()
    {
        // Nothing to destroy before the first show.
        if (plateList_ == null)
        {
            return;
        }

        foreach (var info in plateList_)
        {
            info.DestoryPlateUtility();
        }

        plateList_.Clear();
    }

    public void SetActive(bool active)
    {
        if (instanceObject_)
        {
            instanceObject_.SetActive(active);
        }

        if (transform_)
        {
            // Moving to the last sibling makes this UI draw above its siblings under the same
            // parent.
            transform_.SetAsLastSibling();
        }
    }
}
