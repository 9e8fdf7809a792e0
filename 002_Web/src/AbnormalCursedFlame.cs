/*
 * Holds a turn-counted cursed-flame ailment that can spawn a fan of bullet effects when it fires.
 * The constructor loads the linked damage ailment from AdditionalID. ExecuteDamageBullet hides the
 * damage state's character effect and spawns the bullets under the parent of this state's
 * character effect. Each bullet is recorded in bullets_ and tagged with the attacker's alignment
 * order, so one attacker gets one volley until ClearBullet destroys the bullets and empties the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

//-------------------------------------------------------------------------
/// <summary>
/// 怨炎B状態異常
/// </summary>
public class AbnormalCursedFlame : AbnormalStateTurn<AbnormalCursedFlame>
{
    #region フィールド

    //-------------------------------------------------------------------------
    /// <summary>
    /// 弾の最大数
    /// </summary>
    private const int BulletMax = 6;

    //-------------------------------------------------------------------------
    /// <summary>
    /// 弾の最小数
    /// </summary>
    private const int BulletMin = 4;

    //-------------------------------------------------------------------------
    /// <summary>
    /// 弾道を出す時の範囲
    /// </summary>
    private const float BulletEmissionRange = 120.0f;

    //-------------------------------------------------------------------------
    /// <summary>
    /// 弾道を出す時の初期角度
    /// </summary>
    private const float BulletEmissionStartEuler = -60.0f;
    private List<CursedDamageBullet> bullets_ = new List<CursedDamageBullet>();

    #endregion



    //-------------------------------------------------------------------------
    #region コンストラクタ

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="data">状態異常データ</param>
    public AbnormalCursedFlame(AbnormalStateData data, int turn)
    : base(data, turn)
    {
        CursedDamage = AbnormalStateData.Load(Data.AdditionalID);
    }

    #endregion

    #region プロパティ

    public AbnormalStateData CursedDamage { get; private set; }

    #endregion

    #region メソッド

    /// <summary>
    /// ダメージの弾道再生
    /// </summary>
    /// <typeparam name="T">アバター型</typeparam>
    /// <param name="damage">ダメージの状態異常</param>
    /// <param name="attacker">攻撃者側のアバター</param>
    public void ExecuteDamageBullet<T>(AbnormalState damage, BattleAvatar<T> attacker) where T : IBattleAvatarModel<T>
    {
        // A volley is spawned only when no recorded bullet already carries this attacker's
        // alignment order.
        if (!bullets_.Exists(b => b.Order == attacker.Data.AlignmentOrder))
        {
            // キャラクター側のエフェクトは消す
            damage.CharaEffect.gameObject.SetActive(false);

            int bulletCount = Battle.Instance.Random.Range(BulletMin, BulletMax);
            // Bullets come in pairs, so the 120-degree range is split into bulletCount/2 slots.
            // With 4 bullets each slot is 60 degrees wide.
            float bulletWidth = (AbnormalCursedFlame.BulletEmissionRange / (bulletCount / 2.0f));

            for (int i = 0; i < bulletCount; ++i)
            {
                // Integer division puts bullets 0 and 1 in slot 0, and bullets 2 and 3 in slot 1.
                // With a width of 60, bullet 2 gets -60 + 60 + a random value in [0, 60). Because
                // its index is even, 180 is then added to it.
                float ratio = bulletWidth * (i / 2);
                float euler = Battle.Instance.Random.Range(0.0f, bulletWidth) + ratio + AbnormalCursedFlame.BulletEmissionStartEuler;
                euler += ((i % 2) == 0) ? 180 : 0;  // 相対側に飛ばす

                GameObject bullet = Object.Instantiate(Data.BulletEffect, CharaEffect.transform.parent, false);
                CursedDamageBullet cursedBullet = bullet.AddComponent<CursedDamageBullet>();
                cursedBullet.Play(damage, attacker, euler);
                cursedBullet.Order = attacker.Data.AlignmentOrder;
                bullets_.Add(cursedBullet);
            }
        }
    }

    /// <summary>
    /// 怨炎Bの弾道を全て削除する
    /// </summary>
    public void ClearBullet()
    {
        foreach (CursedDamageBullet b in bullets_)
        {
            b.Destroy();
        }

        bullets_.Clear();
    }
    #endregion
}
