/*
 * Holds skill-name labels keyed by AlignmentOrder, with allies and enemies in separate
 * dictionaries. Setup reuses existing labels for the new avatar list, creates more from the team's
 * prefab, destroys any left over, and re-places every label. OnSkill finds the label by team and
 * order and plays it for BattleParameter.Param.SkillTextShowTime; an unknown order shows nothing.
 */
#pragma warning disable
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using UnityEngine;
using starling;
using UniRx;

public class BattleSkillTexts : MonoBehaviour {
    /// <summary>
    /// Ally label prefab; enemies use the prefab below.
    /// </summary>
    CachedGameObject skillTextPrefab_ = new CachedGameObject("UI/Battle/CharaParts/SkillName");

    CachedGameObject skillTextAragamiPrefab_ = new CachedGameObject("UI/Battle/CharaParts/SkillNameEnemy");

    CachedComponentFinder<RectTransform> cachedRect_ = new CachedComponentFinder<RectTransform>();
    RectTransform CachedRect => cachedRect_.GetComponent(transform);

    Dictionary<int, BattleSkillText> allySkillTexts_ = new Dictionary<int, BattleSkillText>();
    Dictionary<int, BattleSkillText> enemySkillTexts_ = new Dictionary<int, BattleSkillText>();

    public void Initialize(List<BattleAvatar<BattleAvatarModel>> allyAvatars) {
        Setup(allyAvatars, allySkillTexts_);
    }

    public void SetupEnemyHud(List<BattleAvatar<BattleAvatarModel>> enemyAvatars) {
        Setup(enemyAvatars, enemySkillTexts_);
    }

    public void OnSkill(BattleAvatar<BattleAvatarModel> avatar, string text) {
        var skillTexts = avatar.Team == BattleInfo.Team.Ally ? allySkillTexts_ : enemySkillTexts_;
        var skillText = skillTexts.GetValueOrDefault(avatar.Data.AlignmentOrder);
        if (skillText != null) {
            skillText.Play(text, BattleParameter.Param.SkillTextShowTime);
        }
    }

    /// <summary>
    /// Existing labels are reused in dictionary order. With 3 labels and 2 avatars, two are reused
    /// and the third is destroyed. With 3 labels and 4 avatars, all three are reused and one is
    /// created. Every kept label is re-initialized, which moves it to its new avatar.
    /// </summary>
    void Setup(List<BattleAvatar<BattleAvatarModel>> avatars, Dictionary<int, BattleSkillText> skillTexts) {
        var prevSkillTexts = new Queue<BattleSkillText>();
        foreach (var skillText in skillTexts.Values) {
            prevSkillTexts.Enqueue(skillText);
        }
        skillTexts.Clear();

        foreach (var avatar in avatars) {
            // A new label is created only once the queue of earlier labels is empty.
            var skillText = prevSkillTexts.HasAny() ? prevSkillTexts.Dequeue() : null;
            if (skillText == null) {
                skillText = CreateInstance(avatar);
            }
            skillTexts[avatar.Data.AlignmentOrder] = skillText;
            skillTexts[avatar.Data.AlignmentOrder].Initialize(
                    avatar, 
                    CachedRect, 
                    Battle.Instance.FieldCamera,
                    Battle.Instance.MenuCamera
                );
        }

        foreach (var skillText in prevSkillTexts) {
            Destroy(skillText.gameObject);
        }
    }

    BattleSkillText CreateInstance(BattleAvatar<BattleAvatarModel> avatar) {
        // The team picks the prefab; the instance is parented to this rect with local layout kept
        // and receives a fresh BattleSkillText component.
        var cashedGameObject = avatar.Team == BattleInfo.Team.Ally ? skillTextPrefab_ : skillTextAragamiPrefab_;
        var prefab = cashedGameObject.I;
        var obj = Instantiate(prefab, CachedRect, false);
        var skillText = obj.AddComponent<BattleSkillText>();

        return skillText;
    }
}
