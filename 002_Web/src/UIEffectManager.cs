/*
 * Configures and runs the end-of-attack UI effects. BattleUIEffectParameter is an asset of
 * prefabs, spawners, orbits and timings for combo and drop effects, and some of its getters clamp
 * the stored values. BattleUIEffectManager loads that asset lazily and reaches its drop and combo
 * factories through component finders on its own transform. Its static entry points either run the
 * effects or skip them when the manager or battle is unavailable. WaitForSpawnDrops runs the drop
 * and combo-mana coroutines side by side and finishes only when both have signalled completion.
 * SpawnDrops runs that wait on the manager and hands it the caller's callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using starling;

[System.Serializable]
public class BattleUIEffectParameter : ScriptableObject
{
    [SerializeField]
    GameObject comboExplosionFeverPrefab_;

    [SerializeField]
    GameObject comboExplosionSpecialPrefab_;

    [SerializeField]
    GameObject comboAbsorbFeverPrefab_;

    [SerializeField]
    GameObject comboAbsorbSpecialPrefab_;

    [SerializeField]
    float comboAbsorbStartDelay_ = 0.1f;

    [SerializeField]
    Spawner dropZennySpawner_;

    [SerializeField]
    Spawner dropTreasureSpawner_;

    [SerializeField]
    Spawner dropLikabilitySpawner_;

    [SerializeField]
    DropOrbit dropZennyOrbit_;

    [SerializeField]
    DropOrbit dropItemOrbit_;

    [SerializeField]
    float dropOrbitTime_ = 1.0f;

    [SerializeField]
    float dropAlphaTime_ = 0.5f;

    [SerializeField]
    float dropZennyGenerateInterval_;

    [SerializeField]
    float dropZennyTotalGenerateTime_;

    [SerializeField]
    int dropEffectPerZenny_ = 50;

    [SerializeField]
    float dropZennyMoveRate_ = 0.5f;

    [SerializeField]
    float dropItemMoveRate_ = 0.2f;

    [SerializeField]
    float dropEndPointRandomHeight_ = 0.3f;

    [SerializeField]
    float dropStartPointRandomValue_ = 0.5f;

    public GameObject ComboExplosionFeverPrefab{ get { return comboExplosionFeverPrefab_; } }
    public GameObject ComboExplosionSpecialPrefab { get { return comboExplosionSpecialPrefab_; } }
    public GameObject ComboAbsorbFeverPrefab { get { return comboAbsorbFeverPrefab_; } }
    public GameObject ComboAbsorbSpecialPrefab { get { return comboAbsorbSpecialPrefab_; } }
    public float ComboAbsorbStartDelay { get { return comboAbsorbStartDelay_; } }

    public Spawner DropZennySpawner { get { return dropZennySpawner_; } }
    public Spawner DropTreasureSpawner { get { return dropTreasureSpawner_; } }
    public Spawner DropLikabilitySpawner { get { return dropLikabilitySpawner_; } }
    public DropOrbit DropZennyOrbit { get { return dropZennyOrbit_; } }
    public DropOrbit DropItemOrbit { get { return dropItemOrbit_; } }
    public float DropOrbitTime { get { return dropOrbitTime_; } }
    public float DropAlphaTime { get { return dropAlphaTime_; } }
    public float DropZennyGenerateInterval { get { return dropZennyGenerateInterval_; } }
    /// <summary>
    /// Never returns less than 0.01, even when the asset stores 0 or a negative value.
    /// </summary>
    public float DropZennyTotalGenerateTime { get { return Mathf.Max(0.01f, dropZennyTotalGenerateTime_); } }
    /// <summary>
    /// Returns one effect per started block of zenny, rounded up. For example, 120 zenny at 50 per
    /// effect gives ceil(2.4) = 3, and 0 zenny gives 0. A per-effect value below 1 is treated as 1.
    /// </summary>
    public int GetDropZennyEffectNum(int zenny)
    {
        if(zenny == 0) return 0;
        return Mathf.CeilToInt((zenny * 1f) / Mathf.Max(1, dropEffectPerZenny_));
    }
    public float DropZennyMoveRate { get { return dropZennyMoveRate_; } }
    public float DropItemMoveRate { get { return dropItemMoveRate_; } }
    public float DropEndPointRandomHeight { get { return dropEndPointRandomHeight_; } }
    public float DropStartPointRandomValue { get { return dropStartPointRandomValue_; } }

    /// <summary>
    /// Returns a new loader object on each call, separate from the manager's param_ field.
    /// </summary>
    public static CachedObject<BattleUIEffectParameter> GetCachedObject()
    {
        return new CachedObject<BattleUIEffectParameter>("BattleUIEffectParameter", ResourceLoader.DataFolder.BattleParameter);
    }
}

public class BattleUIEffectManager : SingletonBehaviour<BattleUIEffectManager>
{
    CachedObject<BattleUIEffectParameter> param_ = 
        new CachedObject<BattleUIEffectParameter>("BattleUIEffectParameter", ResourceLoader.DataFolder.BattleParameter);

    CachedComponentFinder<DropEffectFactory> cachedDropEffect_ = new CachedComponentFinder<DropEffectFactory>(string.Empty);
    CachedComponentFinder<ComboManaEffectFactory> cachedComboManaFactory_ = new CachedComponentFinder<ComboManaEffectFactory>(string.Empty);

    public BattleUIEffectParameter Param { get { return param_.I; } }
    /// <summary>
    /// Both factories are resolved through the finders against this transform whenever these
    /// properties are read.
    /// </summary>
    DropEffectFactory CachedDropEffectFactory { get { return cachedDropEffect_.GetComponentInChildren(transform); } }
    ComboManaEffectFactory CachedComboManaFactory { get { return cachedComboManaFactory_.GetComponentInChildren(transform); } }
    /// <summary>
    /// Null unless both the battle and its ruler report available.
    /// </summary>
    static BattleRuler<BattleAvatarModel> Ruler
    {
        get
        {
            return Battle.Available && SingletonBehaviour<Battle>.Instance.Ruler.Available ? 
                SingletonBehaviour<Battle>.Instance.Ruler : null;
        }
    }

    /// <summary>
    /// When skipped, the coroutine ends at once, so callers continue with no effects shown.
    /// </summary>
    public static IEnumerator WaitForSpawnDropsOrSkip(List<EnemyDropItem<BattleAvatarModel>> dropList, ComboMana mana = null)
    {
        if(SingletonBehaviour<BattleUIEffectManager>.IsValid && Battle.Available)
        {
            yield return SingletonBehaviour<BattleUIEffectManager>.Instance.WaitForSpawnDrops(dropList, mana);
        }
    }

    /// <summary>
    /// onFinish runs on both paths: immediately when skipping, or after drops and mana have both
    /// finished.
    /// </summary>
    public static void SpawnDropsOrSkip(List<EnemyDropItem<BattleAvatarModel>> dropList, ComboMana mana = null, System.Action onFinish = null)
    {
        if(SingletonBehaviour<BattleUIEffectManager>.IsValid && Battle.Available)
        {
            SingletonBehaviour<BattleUIEffectManager>.Instance.SpawnDrops(dropList, mana, onFinish);
        }
        else
        {
            if(onFinish != null) onFinish();
        }
    }

    IEnumerator WaitForSpawnDrops(List<EnemyDropItem<BattleAvatarModel>> dropList, ComboMana mana)
    {
        // Null mana counts as already finished, so only the drops are awaited.
        var manaFinish = mana == null;
        if(!manaFinish)
        {
            // The combo coroutine targets the ally team's allies returned by the ruler, and its
            // completion callback sets the flag.
            this.StartCoroutine(CachedComboManaFactory.SpawnComboMana(mana, Ruler.GetIAliveAllies(BattleInfo.Team.Ally)), ()=>{
                manaFinish = true;
            });
        }

        var dropFinish = false;
        this.StartCoroutine(CachedDropEffectFactory.SpanwDrop(dropList), ()=>{
            dropFinish = true;
        });

        // Resumes only after both callbacks have fired. If either coroutine never completes, this
        // wait never ends.
        yield return new WaitUntil(()=> manaFinish && dropFinish);
    }

    void SpawnDrops(List<EnemyDropItem<BattleAvatarModel>> dropList, ComboMana mana, System.Action onFinish)
    {
        // The wait runs on this manager, and onFinish is passed to the StartCoroutine overload
        // along with it.
        this.StartCoroutine(WaitForSpawnDrops(dropList, mana), onFinish);
    }
}
