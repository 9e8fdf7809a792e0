#pragma warning disable
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using starling;
using TMPro;

public class BattleHud : MonoBehaviour {
    [SerializeField]
    Transform phasePos_;
    public Transform PhaseParent => phasePos_;

    [SerializeField]
    Camera camera_;
    public Camera MenuCamera => camera_;

    /// <summary>
    /// Prefix shared by the zenny and treasure text lookups under the header plate.
    /// </summary>
    const string platePath_ = "UiBattle/HeaderGroup/Plate/";

    CachedComponentFinder<Animator> animator_ = new CachedComponentFinder<Animator>("UiBattle");
    Animator CachedAnimator => animator_.GetComponentInChildren(transform);

	CachedComponentFinder<BattleTargetMarker> cachedTargetMarker_ = new CachedComponentFinder<BattleTargetMarker>();
    BattleTargetMarker CachedTargetMarker => cachedTargetMarker_.GetComponentInChildren(transform);

    CachedComponentFinder<BattleHitText> cachedHitEffects_ = new CachedComponentFinder<BattleHitText>();
    BattleHitText CachedHitEffect => cachedHitEffects_.GetComponentInChildren(transform);
    
    /// <summary>
    /// Resolves through the active battle instead of a stored reference, so callers never keep a
    /// HUD from an earlier battle.
    /// </summary>
    static BattleHud I => Battle.Available ? Battle.Instance.HudManager : null;

    public static void SpawnMissText(Vector3 hitPoint) {
        if (I == null) return;
        I.CachedHitEffect.SpawnMissText(hitPoint);
    }

    public static void SpawnHealText(Vector3 hitPoint, int amount) {
        if (I == null) return;
        I.CachedHitEffect.SpawnHealText(hitPoint, amount);
    }

    public static void SpawnHitText(BattleHitInfo<BattleAvatarModel> hitInfo) {
        if (I == null) return;
        I.CachedHitEffect.SpawnHitText(hitInfo);
    }

    public static void FinishTotalDamageTexts() {
        // Unity's object truth test is false both for null and for a destroyed HUD.
        if (I) {
            I.CachedHitEffect.FinishTotalDamageTexts();
        }
    }

    CachedComponentFinder<BattleEnemyStatusHud> cachedEnemyHud_ = new CachedComponentFinder<BattleEnemyStatusHud>();
    BattleEnemyStatusHud CachedEnemyHud => cachedEnemyHud_.GetComponentInChildren(transform);

    CachedComponentFinder<BattleSkillTexts> cachedSkillText_ = new CachedComponentFinder<BattleSkillTexts>();
    BattleSkillTexts CachedSkillText => cachedSkillText_.GetComponentInChildren(transform);

    CachedComponentFinder<TextMeshProUGUI> cachedZennyText_ = new CachedComponentFinder<TextMeshProUGUI>(platePath_ + "ZennyGroup/TextZenny");
    TextMeshProUGUI CachedZennyText => cachedZennyText_.GetComponent(transform);

    CachedComponentFinder<TextMeshProUGUI> cachedDropItemText_ = new CachedComponentFinder<TextMeshProUGUI>(platePath_ + "TreasureGroup/TextTreasure");
    TextMeshProUGUI CachedDropItemText => cachedDropItemText_.GetComponentInChildren(transform);

    CachedComponentFinder<BattleBanner> cachedBanner_ = new CachedComponentFinder<BattleBanner>("UiBattle/PosPhase");
    /// <summary>
    /// GetOrAddComponent attaches BattleBanner to the PosPhase object on first use if it is absent.
    /// </summary>
    BattleBanner Banner => cachedBanner_.GetOrAddComponent(transform);

    CachedTransformFinder cachedHeader_ = new CachedTransformFinder("UiBattle/HeaderGroup");
    public Transform Header => cachedHeader_.I(transform);

    CachedComponentFinder<BattleFotter> cachedFooter_ = new CachedComponentFinder<BattleFotter>("UiBattle/FooterBtn");
    public BattleFotter Footer => cachedFooter_.GetComponent(transform);

    CachedComponentFinder<BattleCutin> cachedCutin_ = new CachedComponentFinder<BattleCutin>();
    public BattleCutin Cutin => cachedCutin_.GetComponentInChildren(transform);

    /// <summary>
    /// Set only by UpdateWaveText; Initialize passes the cached info there when one is given.
    /// </summary>
    public BattleWaveInfo LastWaveInfo { get; private set; }
    
    CachedComponentFinder<BattleComboText> cachedComboText_ = new CachedComponentFinder<BattleComboText>("UiBattle/FeverCombo/FeverCombo");
    public BattleComboText ComboText => cachedComboText_.GetOrAddComponent(transform);

    static BattleRuler<BattleAvatarModel> Ruler => Battle.GetRuler();

    CachedComponentFinder<BattleCharaMenu> cachedCharaMenu_ = new CachedComponentFinder<BattleCharaMenu>();
    public BattleCharaMenu CharaMenu => cachedCharaMenu_.GetComponentInChildren(transform);

    CachedComponentFinder<BattleCommandInfo> cachedCommandInfo_ = new CachedComponentFinder<BattleCommandInfo>();
    public BattleCommandInfo CommandInfo => cachedCommandInfo_.GetComponentInChildren(transform);
    

    /// <summary>
    /// Two-camera mapping: the field camera turns the world point into screen pixels, then the HUD
    /// camera turns those pixels into rect-local coordinates. Returns zero outside a battle.
    /// </summary>
    public static UnityEngine.Vector2 FieldPositionToAnchoredPosition(UnityEngine.Vector3 worldPosition, UnityEngine.RectTransform rect) {
        if (!Battle.Available) {
            return Vector2.zero;
        }
        var fieldCamera = Battle.Instance.FieldCamera;
        var hudCamera = Battle.Instance.MenuCamera;
        var screenPos = fieldCamera.WorldToScreenPoint(worldPosition);
        UnityEngine.Vector2 result;
        UnityEngine.RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, screenPos, hudCamera, out result);
        return result;
    }

    public static Vector2 BasePositionToAnchoredPosition(BattleAvatarModel avatar, RectTransform rect) {
        return FieldPositionToAnchoredPosition(avatar.BasePosition, rect);
    }

    public static IEnumerator WaitForPlayCutinOrSkip(int charaId, CommandData command) {
        // With no HUD or no cutin component, the coroutine ends at once, so callers waiting on it
        // are not blocked.
        if (I?.Cutin) {
            yield return I.Cutin.WaitForPlayCutin(charaId, command);
        }
    }
    public static IEnumerator WaitForPlayAssistCutinOrSkip(int assistCharaId, CommandData command) {
        if (I?.Cutin) {
            yield return I.Cutin.WaitForPlayAssistCutin(assistCharaId, command);
        }
    }
    public static void ShowBannerOrSkip(BattleBanner.Type type) {
        if (I) {
            // Fire-and-forget: the banner coroutine runs on the HUD itself and the caller does not
            // wait, unlike WaitForShowMultiSupportBannerOrSkip, which yields the banner.
            I.StartCoroutine(I.OnBanner(type));
        }
    }
    
    public static IEnumerator WaitForShowMultiSupportBannerOrSkip(string playerName, string content) {
        if (I) {
            yield return I.Banner.OnMultiSupportBannaer(playerName, content);
        }
    }
    
    public static void ShowMultiSupportBannersOrSkip(string[] playerNames, string content) {
        if (I) {
            I.Banner.ShowMultiPlayerLoseBanner(playerNames, content);
        }
    }

    public static void PlayCommandName(BattleAvatar<BattleAvatarModel> avatar, string text) {
        if (I) {
            I.OnSkill(avatar, text);
        }
    }

    public static void UpdateZennyTextOrSkip() {
        if (I) {
            I.UpdateZennyText();
        }
    }

    public static void UpdateDropItemTextOrSkip() {
        if (I) {
            I.UpdateDropItemText();
        }
    }

    /// <summary>
    /// False when there is no HUD, so auto mode reads as off outside a battle.
    /// </summary>
    public static bool IsAutoMode => I && I.Footer.IsAutoMode;


    /// <summary>
    /// The chara menu receives CommandInfo so both share it. Counters show the ruler's current
    /// drops, the combo is reset to 0, and wave info is applied only when given.
    /// </summary>
    public void Initialize(List<BattleAvatar<BattleAvatarModel>> allyAvatars, BattleWaveInfo cachedWaveInfo = null) {
        CharaMenu.Initialize(allyAvatars, CommandInfo);
        CachedSkillText.Initialize(allyAvatars);
        UpdateZennyText();
        UpdateDropItemText();
        ComboText.ResetParticleAndText(0.0f);
        if (cachedWaveInfo != null) {
            UpdateWaveText(cachedWaveInfo);
        }
    }

    /// <summary>
    /// fieldCamera is not used here; each skill label reads the cameras from Battle.Instance
    /// itself.
    /// </summary>
    public void SetupEnemyHud(List<BattleAvatar<BattleAvatarModel>> enemyAvatars, Camera fieldCamera) {
        CachedEnemyHud.SetupEnemyHud(enemyAvatars);
        CachedSkillText.SetupEnemyHud(enemyAvatars);
    }

    public IEnumerator OnBattleStart() {
        yield return CachedAnimator.PlayUpdate("In");
    }

    /// <summary>
    /// The Out trigger is set first, then one frame is yielded so the animator can act on it, then
    /// the coroutine waits until the animator reports the Hide state.
    /// </summary>
    public IEnumerator OnFinished() {
        CachedAnimator.SetTrigger("Out");
        yield return null;
        yield return new WaitWhile(() => !CachedAnimator.IsState("Hide"));
    }

    public void DestroyEnemyHud() {
        CachedEnemyHud.Destroy();
    }

    /// <summary>
    /// Without a ruler the text keeps whatever it showed before.
    /// </summary>
    void UpdateZennyText() {
        if (Ruler != null) {
            CachedZennyText.text = Ruler.DropZenny.ToString();
        }
    }

    void UpdateDropItemText() {
        if (Ruler != null) {
            CachedDropItemText.text = Ruler.DropItemNum.ToString();
        }
    }

    /// <summary>
    /// Only records the info; nothing on screen changes here.
    /// </summary>
    public void UpdateWaveText(BattleWaveInfo info) {
        LastWaveInfo = info;
    }

    public IEnumerator OnBanner(BattleBanner.Type type) {
        yield return Banner.OnBanner(type);
    }

    public void ShowBanner(BattleBanner.Type type) {
        Banner.ShowBanner(type);
    }

    public void HideBanner(BattleBanner.Type type) {
        Banner.HideBanner(type);
    }

    public void OnSkill(BattleAvatar<BattleAvatarModel> avatar, string text) {
        CachedSkillText.OnSkill(avatar, text);
    }

    public void SetCommandInputEnable(int allyOrder, AllyCommandInputType type, bool enable) {
        CharaMenu.SetCommandInputEnable(allyOrder, type, enable);
    }

    public bool IsShowSpecialCommandArrow(int allyOrder) {
        return CharaMenu.IsShowSpecialCommandArrow(allyOrder);
    }
}
