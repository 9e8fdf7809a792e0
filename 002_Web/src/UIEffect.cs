/*
 * Handles two UI effect lifecycles. ScreenEffect.DirtyDestroy winds down an effect: it lowers
 * particle emission over a configured duration, fades the ViewBlink sprite, and destroys the
 * object after the longest particle time plus that duration. ComboManaEffectFactory
 * pre-instantiates one inactive explosion and four inactive absorb effects in Start.
 * SpawnComboMana plays the explosion at the combo text, places absorb effects on each ally's
 * command tab after a delay, grants recovery, waits, then deactivates its children. The outer
 * coroutine waits on the active children.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using starling;

public class ScreenEffect : AutoDestroyEffect
{
    public virtual void DirtyDestroy()
    {
        var bg = transform.GetChildComponent<SpriteRenderer>("ViewBlink");
        var duration = SingletonBehaviour<BattleEffectManager>.Instance.N(b => b.AbnormalParam).N(0.5f, p => p.ScreenEffectTime);

        var particleDuration = 0f;
        foreach(var ps in transform.GetComponentsInChildren<ParticleSystem>())
        {
            StartCoroutine(ReduceEmission(ps, duration));
            // The fade-and-destroy span covers both phases. For example, a longest particle time
            // of 1.2 and a duration of 0.5 keep the sprite fading for 1.7 seconds before
            // destruction.
            particleDuration = Mathf.Max(particleDuration, GetParticleTime(ps, true));
        }

        StartCoroutine(ReduceAlphaAndDestroy(bg, particleDuration + duration));
    }

    /// <summary>
    /// Calls onUpdate once per frame with the remaining fraction, which falls from near 1 toward 0
    /// but is never passed exactly 0. For example, with 2 seconds and 0.5 elapsed, p is 0.75. Zero
    /// seconds runs no iterations.
    /// </summary>
    IEnumerator WaitForSecond(float seconds, Action<float> onUpdate)
    {
        var end = Time.time + seconds;
        while(Time.time < end)
        {
            var p = (end - Time.time) / seconds;
            if(onUpdate != null)
                onUpdate(p);
            yield return null;
        }
    }

    IEnumerator ReduceEmission(ParticleSystem ps, float totalTime)
    {
        // The starting rate is captured once so each frame scales the original value. For example,
        // a rate of 20 at p = 0.75 becomes 15, floored to an integer.
        var emit = ps.emission.rateOverTime.constant;
        yield return WaitForSecond(totalTime, (p)=> ps.SetConstantEmissionNum(Mathf.FloorToInt(emit * p)));
    }

    IEnumerator ReduceAlphaAndDestroy(SpriteRenderer sr, float totalTime)
    {
        if(sr != null)
        {
            yield return WaitForSecond(totalTime, (p)=>{
                // Alpha is multiplied by p against the current alpha every frame, so the reduction
                // compounds. For example, alpha 1 then frames with p = 0.9 and 0.8 give 0.9 and
                // then 0.72.
                sr.color = new UnityEngine.Color(sr.color.r, sr.color.g, sr.color.b, sr.color.a * p);
            });
        }
        else
        {
            // Without the sprite, only the timing is kept before destruction.
            yield return new WaitForSeconds(totalTime);
        }
        Destroy(gameObject);
    }
}

public class ComboManaEffectFactory : MonoBehaviour
{
    GameObject specialExplosion_;
    GameObject[] specialAbsorb_;
    /// <summary>
    /// Time to wait after absorb effects start before all children are hidden.
    /// </summary>
    float waitTimeAfterAbsorbStart_;
    /// <summary>
    /// Passed to the combo text reset and set to the explosion's particle time.
    /// </summary>
    float comboCountDownTime_;

    static BattleUIEffectParameter Param
    {
        get { return SingletonBehaviour<Battle>.Instance.UIEffectManager.Param; }
    }

    void Start()
    {
        specialExplosion_ = Create(Param.ComboExplosionSpecialPrefab);
        // Four absorb instances, indexed by avatar position, so at most four avatars can receive
        // one.
        specialAbsorb_ = Enumerable.Range(0, 4).
            Select(_ => Create(Param.ComboAbsorbSpecialPrefab)).ToArray();

        var explosionTime = GetParticleTime(specialExplosion_);
        var absorbTime = GetParticleTime(specialAbsorb_[0]);
        // Waits for whichever ends later: the explosion's remainder after the absorb delay, or the
        // absorb effect. For example, explosion 2.0, delay 0.1 and absorb 1.5 give max(1.9, 1.5) =
        // 1.9.
        waitTimeAfterAbsorbStart_ = Mathf.Max(explosionTime - Param.ComboAbsorbStartDelay, absorbTime);

        comboCountDownTime_ = explosionTime;
    }

    float GetParticleTime(GameObject obj)
    {
        // Longest particle time among systems under the AllScale child, excluding AllScale itself.
        // LINQ Max throws if no particle system is found.
        return obj.transform.Find("AllScale").
            GetComponentsInChildrenWithoutSelf<ParticleSystem>().Select(p => AutoDestroyEffect.GetParticleTime(p, false)).Max();
    }


    GameObject Create(GameObject prefab)
    {
        var obj = Instantiate(prefab, transform, false);
        obj.SetActive(false);
        return obj;
    }

    Vector2 SpecialGaugePosition(BattleAvatar<BattleAvatarModel> avatar)
    {
        var tab = SingletonBehaviour<Battle>.Instance.HudManager.CharaMenu.GetComandTabFrom(avatar);
        return tab.ComboEffectPos;
    }

    void Active(GameObject instance, Vector2 pos, int emitNum)
    {
        instance.SetActive(true);
        instance.transform.SetLocalPos2D(pos);
    }

    IEnumerator SpawnAllManaAndRecover(ComboMana mana, IEnumerable<BattleAvatar<BattleAvatarModel>> avatars)
    {
        SingletonBehaviour<Battle>.Instance.HudManager.ComboText.ResetParticleAndText(comboCountDownTime_);
        Active(specialExplosion_, SingletonBehaviour<Battle>.Instance.HudManager.ComboText.ParticlePos, mana.specialMana_);
        AudioManager.PlaySe(Se.SFlash, 2);

        yield return new WaitForSeconds(Param.ComboAbsorbStartDelay);

        foreach(var pf in avatars.Select((v, i)=> new{ p = SpecialGaugePosition(v), i = i }))
        {
            Active(specialAbsorb_[pf.i], pf.p, mana.specialMana_);
        }

        // The typed foreach casts each avatar, so every avatar must be a BattleYaorozuAvatar or
        // the loop throws.
        foreach(BattleYaorozuAvatar<BattleAvatarModel> avatar in avatars)
        {
            avatar.RecoverByCombo(mana);
        }

        yield return new WaitForSeconds(waitTimeAfterAbsorbStart_);

        // Hiding every child here is what ends the active-child wait in SpawnComboMana.
        foreach(Transform tr in transform)
        {
            tr.gameObject.SetActive(false);
        }
    }

    public IEnumerator SpawnComboMana(ComboMana mana, IEnumerable<BattleAvatar<BattleAvatarModel>> destinations)
    {
        // The sequence runs as its own coroutine on this component, and the caller's coroutine
        // returns only once transform.HasActiveChild() is false.
        StartCoroutine(SpawnAllManaAndRecover(mana, destinations));
        yield return new WaitWhile(()=> transform.HasActiveChild());
    }
}
