/*
 * Places one avatar's HP gauge on the HUD and keeps it in step with that avatar. Initialize fixes
 * the position once at the model's Hp point, sets the element icon, and starts two bars at current
 * HP. All children begin hidden. hpBar_ animates on every HP change, while damageBar_ moves only
 * when SyncDamageGauge is called. A second watcher shows or hides the children when a combined
 * state and phase condition changes.
 */
#pragma warning disable
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class BattleHudAvatarStatus : MonoBehaviour {
    BattleAvatar<BattleAvatarModel> avatar_;
    GradualBar hpBar_;
    GradualBar damageBar_;

    static BattleRuler<BattleAvatarModel> Ruler => Battle.GetRuler();

    public void Initialize(BattleAvatar<BattleAvatarModel> avatar, RectTransform parent, Camera fieldCamera, Camera hudCamera) {
        avatar_ = avatar;

        // The screen position is computed once, so the gauge does not follow the model if it moves
        // later.
        var hppos = avatar_.Model.Transform.Hp.position;
        var screenPos = fieldCamera.WorldToScreenPoint(hppos);
        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, screenPos, hudCamera, out localPos);
        GetComponent<RectTransform>().anchoredPosition = localPos;

        var icon = transform.Find("ImageElement").GetComponent<Image>();
        icon.sprite = ResourceLoader.Load<Sprite>($"Element/IconElement{avatar.Data.Element}", ResourceLoader.DataFolder.IconSprite);

        hpBar_     = transform.Find("DamegeBar") .GetComponentInChildren<GradualBar>();
        damageBar_ = transform.Find("DamegeBar2").GetComponentInChildren<GradualBar>();

        hpBar_.Initialize(avatar.Hp, avatar.MaxHp, Interp.Type.EaseOut, false);
        damageBar_.Initialize(avatar.Hp, avatar.MaxHp, Interp.Type.EaseOut, false);
        foreach (Transform c in transform) {
            c.gameObject.SetActive(false);
        }
        // Both subscriptions are tied to the avatar's model through AddTo, so they end with it
        // rather than with this component.
        this.UpdateAsObservable()
            .Select(_ => avatar_.Hp)
            .DistinctUntilChanged()
            .Subscribe(hp => {
                hpBar_.SetAnimValue(avatar_.Hp);
            }).AddTo(avatar_.Model);
        
        // Skip(1) drops the first evaluated value, so the children stay hidden until the condition
        // actually changes. The condition combines two model states with the ruler's wave-start
        // phase.
        this.UpdateAsObservable()
            .Where(_ => Ruler != null)
            .Select(_ => !avatar_.Model.IsState(-1487085625) && !avatar.Model.IsState(-1893865390) && Ruler.IsEndWaveStartPhase)
            .DistinctUntilChanged()
            .Skip(1)
            .Subscribe(active => {
                // Visibility is recomputed at that moment: the avatar must be alive, not escaped,
                // and the ruler must be in the end-of-wave-start phase.
                var visible = !avatar_.IsDead && !avatar_.Data.IsEscape && Ruler.IsEndWaveStartPhase;
                foreach (Transform c in transform) {
                    c.gameObject.SetActive(visible);
                }
            })
            .AddTo(avatar_.Model);
    }

    /// <summary>
    /// Does nothing before Initialize has assigned an avatar.
    /// </summary>
    public void SyncDamageGauge() {
        if (avatar_ != null) {
            damageBar_.SetAnimValue(avatar_.Hp);
        }
    }
}
