/*
 * Holds a character's quest-side state between battles: its own status object, a motion pattern
 * and abnormal states queued for the next battle start. GetBattleCharacterData restores the queued
 * abnormals into a new control for the battle. OnBattleEnd copies status back from the battle,
 * raises HP to a floor and clears the queue. The overload taking battle data then also applies
 * regeneration on top of the restored values.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestCharacterData : CharacterData<YaorozuData, CharacterStatus>
{
    YaorozuData charaData_;
    CharacterStatus status_;
    List<BattleCharaCacheAbnormalState> cachedNextBattleStartAbnormals_ = new List<BattleCharaCacheAbnormalState>();
    public QuestCharacterData(YaorozuData yaorozu)
    {
        charaData_ = yaorozu;
        // Builds a separate CharacterStatus from the character's status, so quest-side changes go
        // to this object.
        status_ = new CharacterStatus(yaorozu.Status);
        MotionPattern = MotionPatternData.Load(yaorozu.masterData_.motionPetternId_);
    }

    public override YaorozuData CharaData { get { return charaData_; } }

    public override CharacterStatus Status { get { return status_; } }

    public MotionPatternData MotionPattern { get; private set; }

    public List<BattleCharaCacheAbnormalState> NextBattleStartAbnormals
    {
        get { return cachedNextBattleStartAbnormals_; }
        // Assigning null stores an empty list, so later Add, Clear and foreach calls do not meet
        // null.
        set { cachedNextBattleStartAbnormals_ = value ?? new List<BattleCharaCacheAbnormalState>(); }
    }

    public BattleYaorozuData GetBattleCharacterData()
    {
        var abnormalControl = new AbnormalStateControl();
        // Each cached abnormal is restored into a fresh control, so queued states reappear at the
        // start of every battle built here until OnBattleEnd clears them.
        foreach (var abnormal in NextBattleStartAbnormals)
            abnormalControl.Restore<BattleAvatarModel>(abnormal, null);

        return new BattleYaorozuData(CharaData, Status, abnormalControl);
    }

    public void CopyStatusFrom(YaorozuStatusCacheData cache, int minHp)
    {
        cache.RestoreFromCache(Status);
        // Raises HP to at least minHp. For example, a cached HP of 0 with minHp 1 leaves 1 HP.
        Hp = Mathf.Max(cache.Hp, minHp);
    }

    private void RecoverByGraceMatching(BattleCharacterData battleData)
    {
        // Regeneration rate (the grace's and the auto recover ability's) is a fraction of max HP, rounded down: 0.25 of
        // 101 max HP adds 25. The auto SP recover ability adds its fraction of max SP to the grace's SP.
        Hp += Mathf.FloorToInt(MaxHp * (battleData.GraceMatching.HpRegeneRate + battleData.AbilityController.GetChangeRate(AbilityProperty.BattleAbilityType.AutoHpRecover)));
        Sp += battleData.GraceMatching.SpRegene + Mathf.FloorToInt(MaxSp * battleData.AbilityController.GetChangeRate(AbilityProperty.BattleAbilityType.AutoSpRecover));
    }

    public void OnBattleEnd(BattleCharacterData battleData, int minHp)
    {
        // Restores status first so the regeneration below adds to the post-battle HP rather than
        // being overwritten.
        OnBattleEnd(YaorozuStatusCacheData.Create(battleData.Status), minHp);
        RecoverByGraceMatching(battleData);
    }

    public void OnBattleEnd(YaorozuStatusCacheData status, int minHp)
    {
        CopyStatusFrom(status, minHp);
        NextBattleStartAbnormals.Clear();
    }

    public void AddAbnormal(AbnormalStateMasterData data, int option)
    {
        NextBattleStartAbnormals.Add(new BattleCharaCacheAbnormalState(data, option));
    }

    public void FullRecover()
    {
        Hp = MaxHp;
        Sp = MaxSp;
        // Sets special mana to exactly the amount the special command needs, not to a separate
        // maximum.
        SpecialMana = CharaData.SpecialCommand.NeedPoint;
    }
}
