/*
 * Holds bullet tuning and dispatches bullet behaviours. BattleBulletEffectParameter is a
 * ScriptableObject asset with the bullet speed and one configured bullet instance per movement
 * style. BattleEffectManager, a singleton, loads that asset and an abnormal-effect asset through
 * cached loaders. In OnAwake it maps each BulletMoveType to the asset's bullet instance, and
 * GetBattleBullet hands these out, falling back to Direct. It also instantiates screen-effect
 * prefabs beneath itself.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BattleBulletEffectParameter : ScriptableObject
{
    /// <summary>
    /// Read through BattleBullet.BulletSpeed. That getter uses 4 only when no manager exists, so a
    /// stored 0 here is used as is.
    /// </summary>
    [SerializeField]
    private float bulletSpeed_;

    [SerializeField]
    private BattleBulletDirect bulletDirect_ = new BattleBulletDirect();

    [SerializeField]
    private BattleBulletParabora bulletParaboraSmall_ = new BattleBulletParabora(1);

    [SerializeField]
    private BattleBulletParabora bulletParaboraBig_ = new BattleBulletParabora(5);

    /// <summary>
    /// Built with the parameterless constructor, so the small wave keeps the field initializer's
    /// WaveOrbit(1, 1), while the big wave gets amplitude 2 and frequency 1.
    /// </summary>
    [SerializeField]
    private BattleBulletWave bulletWaveSmall_ = new BattleBulletWave();

    [SerializeField]
    private BattleBulletWave bulletWaveBig_ = new BattleBulletWave(2, 1);

    [SerializeField]
    private BattleBulletMeteor bulletMetaor_ = new BattleBulletMeteor();

    /// <summary>
    /// The random parabolas receive ranges of -1 to 1 and -2 to 2 as their min and max.
    /// </summary>
    [SerializeField]
    private BattleBulletRandomParabora bulletRandomParaboraSmall_ = new BattleBulletRandomParabora(-1, 1);

    [SerializeField]
    private BattleBulletRandomParabora bulletRandomParaboraBig_ = new BattleBulletRandomParabora(-2, 2);

    public float BulletSpeed { get { return bulletSpeed_; } }

    public BattleBulletDirect BulletDirect { get { return bulletDirect_; } }
    public BattleBulletParabora BulletParaboraSmall { get { return bulletParaboraSmall_; } }
    public BattleBulletParabora BulletParaboraBig { get { return bulletParaboraBig_; } }
    public BattleBulletWave BulletWaveSmall { get { return bulletWaveSmall_; } }
    public BattleBulletWave BulletWaveBig { get { return bulletWaveBig_; } }
    public BattleBulletMeteor BulletMeteor { get { return bulletMetaor_; } }
    public BattleBulletRandomParabora BulletRandomParaboraSmall { get { return bulletRandomParaboraSmall_; } }
    public BattleBulletRandomParabora BulletRandomParaboraBig { get { return bulletRandomParaboraBig_; } }
}

public class BattleEffectManager : SingletonBehaviour<BattleEffectManager>
{
    /// <summary>
    /// Filled only in OnAwake, so GetBattleBullet must not be called before the singleton has
    /// awoken.
    /// </summary>
    Dictionary<BulletMoveType, BattleBullet> bulletFactories_;
    /// <summary>
    /// BulletParam and AbnormalParam read these assets by name from the battle parameter folder.
    /// </summary>
    starling.CachedObject<BattleBulletEffectParameter> bulletParameter_ = 
        new starling.CachedObject<BattleBulletEffectParameter>("BattleBulletEffectParameter", ResourceLoader.DataFolder.BattleParameter);
    starling.CachedObject<BattleAbnormalEffectParameter> abnormalParameter_ =
        new starling.CachedObject<BattleAbnormalEffectParameter>("BattleAbnormalEffectParameter", ResourceLoader.DataFolder.BattleParameter);

    public BattleBulletEffectParameter BulletParam { get { return bulletParameter_.I; } }
    public BattleAbnormalEffectParameter AbnormalParam { get { return abnormalParameter_.I; } }

    protected override void OnAwake()
    {
        base.OnAwake();
        // The map stores the asset's own bullet instances, so every request for a type returns the
        // same shared object rather than a new one per shot. Dictionary.Add would throw if a type
        // were registered twice.
        bulletFactories_ = new Dictionary<BulletMoveType, BattleBullet>();
        bulletFactories_.Add(BulletMoveType.Direct, BulletParam.BulletDirect);
        bulletFactories_.Add(BulletMoveType.SmallParabola, BulletParam.BulletParaboraSmall);
        bulletFactories_.Add(BulletMoveType.BigParabola, BulletParam.BulletParaboraBig);
        bulletFactories_.Add(BulletMoveType.Meteor, BulletParam.BulletMeteor);
        bulletFactories_.Add(BulletMoveType.SmallWave, BulletParam.BulletWaveSmall);
        bulletFactories_.Add(BulletMoveType.BigWave, BulletParam.BulletWaveBig);
        bulletFactories_.Add(BulletMoveType.RandomSmallParabora, BulletParam.BulletRandomParaboraSmall);
        bulletFactories_.Add(BulletMoveType.RandomBigParabora, BulletParam.BulletRandomParaboraBig);
    }

    /// <summary>
    /// Unregistered types resolve to the Direct bullet. For example, Meteor returns the asset's
    /// meteor instance, and a type missing from the map flies straight.
    /// </summary>
    public BattleBullet GetBattleBullet(BulletMoveType type)
    {
        if(bulletFactories_.ContainsKey(type))
        {
            return bulletFactories_[type];
        }
        else
        {
            return bulletFactories_[BulletMoveType.Direct];
        }
    }

    /// <summary>
    /// A null prefab yields null. Otherwise the copy is parented here, keeping its local transform,
    /// and is guaranteed to carry a ScreenEffect component.
    /// </summary>
    public ScreenEffect PlayScreenEffect(GameObject prefab)
    {
        if(prefab == null) return null;
        var obj = UnityEngine.Object.Instantiate(prefab, transform, false);
        return obj.GetOrAddComponent<ScreenEffect>();
    }
}
