/*
 * Manages one battle avatar's status ailments in a table keyed by ailment type, so each type has
 * at most one entry, with at most LimitCount (12) entries in all. Add builds the concrete state
 * through Create and then either overwrites the existing state of that type or stores a new one.
 * For a new state, Setup attaches its effect and icon, redraws the icon groups and applies cure or
 * weak-point side effects. During play, states are only flagged for release; Remove purges them
 * later. TurnEnd updates all states, purges them and rebuilds the cure magnifications.
 * RegisterEffectHolder supplies the transforms Setup and UpdateIcon use, and starts the coroutine
 * that rotates icons in groups of four.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using starling;
using UnityEngine;
using static CommandProperty;

//-------------------------------------------------------------------------
/// <summary>
/// 状態異常をコントロールするクラスです
/// </summary>
/// <remarks>戦闘アバターはこのクラスで状態異常を管理します</remarks>
public class AbnormalStateControl
{
    #region フィールド

    #region private

    /// <summary>
    /// 全状態異常データ
    /// </summary>
    private Dictionary<AbnormalType, AbnormalState> stateTable_ = null;

    /// <summary>
    /// アイコンを表示するリスト
    /// </summary>
    private List<AbnormalState> iconStateList_ = null;

    /// <summary>
    /// 最大状態数
    /// </summary>
    /// <remarks>テスト値</remarks>
    private const int LimitCount = 12;

    /// <summary>
    /// 一つのアイコンで表示できる最大数
    /// </summary>
    /// <remarks>テスト値</remarks>
    private const int IconLimitCount = 4;

    /// <summary>
    /// キャラのエフェクト表示親画像
    /// </summary>
    private Transform charaEffectTransform_ = null;

    /// <summary>
    /// モデルのトランスフォーム情報
    /// </summary>
    private BattleModelTransform modelTransform_ = null;

    /// <summary>
    /// 戦闘用のコルーチン実行コンポーネント
    /// </summary>
    private MenuCoroutineComponent menuComponent_ = null;

    /// <summary>
    /// アイコンを切り替えるタイマー
    /// </summary>
    private float waitTime_ = 0;

    /// <summary>
    /// アイコンの表示しているグループ
    /// </summary>
    private int groupIndex_ = 0;

    #endregion

    #endregion

    #region コンストラクタ

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public AbnormalStateControl()
    {
        // Init gives the table and icon list fresh instances, so neither is null after
        // construction.
        Init();
    }

    #endregion

    #region プロパティ

    /// <summary>
    /// This is the added cure fraction for healing this avatar performs, e.g. 0.2 for an
    /// EffectValue of 20. Setup adds to it, and CalcCureMagnification replaces it.
    /// </summary>
    public float PutCureMagnification { get; private set; }

    /// <summary>
    /// This is the added cure fraction for healing this avatar receives. It is filled the same way
    /// as PutCureMagnification.
    /// </summary>
    public float GetCureMagnification { get; private set; }

    /// <summary>
    /// スキル使用可能か
    /// </summary>
    public bool IsEnableSkill
    {
        // A seal blocks skills only while stored and not yet flagged for release. A flagged seal
        // stops blocking even before Remove purges it.
        get { return !HasValidState(AbnormalType.SealSkill); }
    }

    /// <summary>
    /// 必殺技使用可能か
    /// </summary>
    public bool IsEnableSpecial
    {
        get { return !HasValidState(AbnormalType.SealSpecial); }
    }

    /// <summary>
    /// 状態異常イテレータ
    /// </summary>
    public IEnumerable<AbnormalState> States
    {
        get
        {
            if (stateTable_ != null)
            {
                // Enumeration is lazy over the live dictionary, so entries must not be added or
                // removed while a caller iterates. For this reason Clear and TurnEnd call Remove
                // only after their loops finish.
                foreach (AbnormalState s in stateTable_.Values)
                {
                    if (s != null)
                    {
                        yield return s;
                    }
                }
            }
        }
    }

    public int StatesCount
    {
        // The count includes states that are flagged for release but not yet purged. Such states
        // still take up a slot toward LimitCount.
        get { return stateTable_.CountOrDefault(); }
    }

    #endregion

    #region メソッド

    /// <summary>
    /// 初期化
    /// </summary>
    private void Init()
    {
        stateTable_ = new Dictionary<AbnormalType, AbnormalState>(AbnormalTypeEqualityComparer.default_);
        iconStateList_ = new List<AbnormalState>();
        charaEffectTransform_ = null;
        menuComponent_ = null;
        // Resetting the timer and group index makes the icon rotation start from the first group.
        waitTime_ = 0.0f;
        groupIndex_ = 0;

        PutCureMagnification = 0.0f;
        GetCureMagnification = 0.0f;
    }

    /// <summary>
    /// 状態異常を追加
    /// </summary>
    /// <typeparam name="T">攻撃アバターの型</typeparam>
    /// <param name="data">状態異常データ</param>
    /// <param name="addParam">追加パラメータ</param>
    /// <param name="avatar">状態異常が付与される対象</param>
    /// <param name="permanent">永続的な状態異常か</param>
    /// <returns>上書きした場合は上書きした状態異常クラスを返す</returns>
    /// <remarks>同じ状態異常だと上書きされる</remarks>
    public AbnormalState Add<T>(AbnormalStateData data, int addParam, BattleAvatar<T> avatar, bool permanent = false) where T : IBattleAvatarModel<T>
    {
        // Null data stores nothing and returns null. Restore relies on this when its id loads no
        // data.
        if (data == null)
        {
            return null;
        }

        // Create returns null for any type without a case in its switch, and such types are never
        // stored.
        AbnormalState newState = Create(data, addParam, avatar);

        if (newState == null)
        {
            return null;
        }

        // The newcomer is made permanent before it is compared. This lets CanOverWrite see its
        // Permanent flag, so a permanent newcomer replaces a non-permanent state.
        if (permanent)
        {
            newState.Perpetuate();
        }

        AbnormalState curState = GetState(newState.Data.Type);

        if (curState == null)
        {
            // A new type is refused with null once the table holds 12 entries, counting entries
            // that are flagged but not yet removed.
            if (StatesCount < LimitCount)
            {
                // 新規追加
                stateTable_[newState.Data.Type] = newState;

                // With a null avatar, the state is stored without effect or icon setup;
                // BattleStartSetUp can run Setup on it later.
                if (avatar != null)
                {
                    Setup(newState);
                }

                return newState;
            }
            else
            {
                return null;
            }
        }
        else
        {
            // 上書き
            curState.OverWrite(newState);

            // The existing instance stays in the table and is returned whether or not OverWrite
            // accepted the newcomer. The newcomer is dropped, and Setup is not run again.
            return curState;
        }
    }

    /// <summary>
    /// 状態異常復元
    /// </summary>
    /// <typeparam name="T">攻撃アバターの型</typeparam>
    /// <param name="cache">状態異常キャッシュ</param>
    /// <param name="avatar">状態異常が付与される対象</param>
    /// <returns>状態異常クラス</returns>
    public AbnormalState Restore<T>(BattleCharaCacheAbnormalState cache, BattleAvatar<T> avatar) where T : IBattleAvatarModel<T>
    {
        // The cached option value becomes addParam, i.e. the turn or hit count, and the cached
        // permanence is reapplied. The cached time is then copied onto the instance Add returned,
        // which may be new or overwritten.
        AbnormalState state = Add(AbnormalStateData.Load(cache.AbnormalStateId), cache.OptionValue, avatar, cache.Permanent);

        if (state != null)
        {
            state.Time = cache.Time;
        }

        return state;
    }

    /// <summary>
    /// 削除フラグが立っている状態異常を削除
    /// </summary>
    public void Remove()
    {
        // Entries whose value is null or flagged for release are dropped from the table.
        stateTable_.RemoveAll(x => (x.Value == null) || (x.Value.IsRelease));
    }

    /// <summary>
    /// 全ての状態異常の削除
    /// </summary>
    /// <remarks>解除状態異常リストを返し、実際に削除されるのは次ターン開始処理時</remarks>
    public List<BattleCharaCacheAbnormalState> Clear()
    {
        List<BattleCharaCacheAbnormalState> releaseList = new List<BattleCharaCacheAbnormalState>();

        foreach (AbnormalState s in States)
        {
            // Only states that can be neither removed nor repaired are copied into the returned
            // cache list, before flagging. Every state is flagged regardless of this.
            if ((!s.IsRemove) && (!s.IsRepair))
            {
                // 洗浄せず、回復しない状態異常のみ保存対象
                releaseList.Add(new BattleCharaCacheAbnormalState(s));
            }

            s.SetRelease();
        }

        // The flagged states leave the table here, before Clear returns.
        Remove();

        return releaseList;
    }

    /// <summary>
    /// バトル開始処理時、状態異常アイコンの表示更新・先制攻撃アビリティ発動等
    /// </summary>
    public void BattleStartSetUp()
    {
        // Setup runs for every stored state, including states that Add stored without setup
        // because no avatar was given.
        foreach (AbnormalState s in States)
        {
            Setup(s);
        }
    }

    /// <summary>
    /// 状態異常生成
    /// </summary>
    /// <typeparam name="T">攻撃アバターの型</typeparam>
    /// <param name="data">状態異常データ</param>
    /// <param name="addParam">追加パラメータ</param>
    /// <param name="avatar">状態異常が付与される対象</param>
    /// <returns>状態異常クラス</returns>
    private static AbnormalState Create<T>(AbnormalStateData data, int addParam, BattleAvatar<T> avatar) where T : IBattleAvatarModel<T>
    {
        AbnormalState newState = null;

        // The concrete class comes from the data's type. addParam is passed to every constructor
        // except KnockOut and AbnormalNone.
        switch (data.Type)
        {
            case AbnormalType.KnockOut:
            {
                newState = new AbnormalKnockOut(data);
            }
            break;

            case AbnormalType.Apraxia:
            {
                newState = new AbnormalApraxia(data, addParam);
            }
            break;

            case AbnormalType.WeakPoint:
            {
                newState = new AbnormalWeakPoint(data, addParam);
            }
            break;

            case AbnormalType.Replacement:
            {
                newState = new AbnormalReplacement(data, addParam);
            }
            break;

            case AbnormalType.Brumous:
            {
                newState = new AbnormalBrumous(data, addParam);
            }
            break;

            case AbnormalType.CursedFlame:
            {
                newState = new AbnormalCursedFlame(data, addParam);
            }
            break;

            case AbnormalType.CursedDamage:
            {
                // This is the only case that reads the avatar, taking its alignment order, so it
                // needs a non-null avatar.
                newState = new AbnormalCursedDamage(data, avatar.Data.AlignmentOrder, addParam);
            }
            break;

            case AbnormalType.Poison:
            {
                newState = new AbnormalPoison(data, addParam);
            }
            break;

            case AbnormalType.Paralysis:
            {
                newState = new AbnormalParalysis(data, addParam);
            }
            break;

            case AbnormalType.Hallucination:
            {
                newState = new AbnormalHallucination(data, addParam);
            }
            break;

            case AbnormalType.MentalPoison:
            {
                newState = new AbnormalMentalPoison(data, addParam);
            }
            break;

            case AbnormalType.SealSkill:
            {
                newState = new AbnormalSealSkill(data, addParam);
            }
            break;

            case AbnormalType.SealSpecial:
            {
                newState = new AbnormalSealSpecial(data, addParam);
            }
            break;

            case AbnormalType.PutDamageFluctuation:
            {
                // Put and Get damage fluctuation share one class. They stay apart because the
                // table key is the data type.
                newState = new AbnormalElementalFluctuation(data, addParam);
            }
            break;

            case AbnormalType.GetDamageFluctuation:
            {
                newState = new AbnormalElementalFluctuation(data, addParam);
            }
            break;

            case AbnormalType.PutCureFluctuation:
            {
                newState = new AbnormalFluctuation(data, addParam);
            }
            break;

            case AbnormalType.GetCureFluctuation:
            {
                newState = new AbnormalFluctuation(data, addParam);
            }
            break;

            case AbnormalType.BaiSema:
            {
                newState = new AbnormalBaiSema(data, addParam);
            }
            break;

            case AbnormalType.FlagA:
            case AbnormalType.FlagB:
            case AbnormalType.FlagC:
            {
                // The three flag types share AbnormalFlag, but each has its own table slot.
                newState = new AbnormalFlag(data, addParam);
            }
            break;

            case AbnormalType.HealReact:
            case AbnormalType.TimeBomb:
            case AbnormalType.SealCounter:
            case AbnormalType.SpecialDefFluctuation:
            {
                // These types get an AbnormalNone built from the data alone, with no count.
                newState = new AbnormalNone(data);
            }
            break;
        }

        return newState;
    }

    /// <summary>
    /// 状態異常追加時処理
    /// </summary>
    /// <param name="state">状態異常利用</param>
    private void Setup(AbnormalState state)
    {
        // OnReleaseState is handed over as the release callback, so releasing a state redraws the
        // icons.
        state.CreateEffect(charaEffectTransform_, OnReleaseState);

        // Only states that have an icon join the rotation list.
        if (state.Icon != null)
        {
            // 更新対象のリストに入れる
            iconStateList_.Add(state);

            // アイコンのZ軸修正
            Vector3 p = state.Icon.transform.localPosition;
            // The default of -1 applies when no battle is valid. Otherwise the sign of the
            // camera's z minus the icon's z picks which way the icon is nudged 0.01 from the
            // model's z offset.
            float normal = -1;

            if (Battle.IsValid)
            {
                normal = Mathf.Sign(Battle.Instance.FieldCamera.transform.position.z - state.Icon.transform.position.z);
            }

            state.Icon.transform.localPosition = new Vector3(p.x, p.y, modelTransform_.LocalPosZOffset + 0.01f * normal);
        }

        // Adding a state redraws the current group and resets the rotation timer.
        UpdateIcon();

        switch (state.Data.Type)
        {
            case AbnormalType.PutCureFluctuation:
            {
                // Cure fractions are added to the running totals here, e.g. +0.2 for an
                // EffectValue of 20. CalcCureMagnification later rebuilds them from the table
                // alone.
                PutCureMagnification += AbnormalStateExecutor.Execute(state as AbnormalFluctuation);
            }
            break;

            case AbnormalType.GetCureFluctuation:
            {
                GetCureMagnification += AbnormalStateExecutor.Execute(state as AbnormalFluctuation);
            }
            break;

            case AbnormalType.WeakPoint:
            {
                SetWeakPointMarker(state as AbnormalWeakPoint);
            }
            break;

            default:
            {
            }
            break;
        }
    }

    /// <summary>
    /// 状態異常のアイコン更新
    /// </summary>
    private void UpdateIcon()
    {
        // The timer is reset so that the group now shown stays up for a full rotation period.
        waitTime_ = 0.0f;

        // Released states are dropped before layout, so they never take a slot.
        iconStateList_.RemoveAll((item) => { return item.IsRelease; });

        // Every icon is hidden and detached first, so only the current group is re-attached below.
        iconStateList_.ForEach((item) =>
        {
            if ((item != null) && (item.Icon != null))
            {
                item.Icon.SetActive(false);
                item.Icon.transform.SetParent(null, false);
            }
        });

        // groupMax is the last group index. With 9 icons, (9-1)/4 = 2, giving groups 0 to 2. With
        // no icons, C# integer division gives -1/4 = 0.
        int groupMax = (iconStateList_.Count - 1) / IconLimitCount;

        // Stepping past the last group wraps back to group 0. This is how the rotation in
        // PeriodicUpdates cycles.
        if (groupIndex_ > groupMax)
        {
            groupIndex_ = 0;
        }

        int startIndex = groupIndex_ * IconLimitCount;

        // Each icon of the group goes to the slot transform with the same position. With 9 icons
        // and group 2, only index 8 is placed, into slot 0.
        for (int i = 0; i < IconLimitCount; ++i)
        {
            if (startIndex + i >= iconStateList_.Count)
            {
                continue;
            }

            AbnormalState stat = iconStateList_[startIndex + i];

            stat.Icon.SetActive(true);
            stat.Icon.transform.SetParent(modelTransform_.AbnormalStateIcon[i], false);

            // カメラの撮影範囲にアイコンが収まるように修正する
            if (Battle.IsValid)
            {
                Camera cam = Battle.Instance.FieldCamera;
                float x = cam.transform.position.x;
                Vector3 p = stat.Icon.transform.position;
                // orthographicSize is half the view height and aspect scales it to half the width.
                // d is 90% of that, so each icon's x is clamped to stay inside the camera view.
                float d = cam.orthographicSize * cam.aspect * 0.9f;

                stat.Icon.transform.position = new Vector3(Mathf.Clamp(p.x, x - d, x + d), p.y, p.z);
            }
        }
    }

    /// <summary>
    /// 状態異常がリリースされた時に呼び出されるコールバック
    /// </summary>
    private void OnReleaseState()
    {
        UpdateIcon();
    }

    /// <summary>
    /// エフェクトを置く親を登録
    /// </summary>
    /// <param name="charaEffectTransform">キャラエフェクト親</param>
    /// <param name="modelTransform">モデルのトランスフォーム情報</param>
    public void RegisterEffectHolder(Transform charaEffectTransform, BattleModelTransform modelTransform)
    {
        charaEffectTransform_ = charaEffectTransform;
        modelTransform_ = modelTransform;

        // Registering again destroys the earlier coroutine component, so only one PeriodicUpdates
        // loop drives the icons.
        if (menuComponent_ != null)
        {
            UnityEngine.Object.Destroy(menuComponent_);
            menuComponent_ = null;
        }

        // The coroutine component is added to the GameObject of modelTransform_.Tr, so the
        // rotation runs with that object.
        menuComponent_ = modelTransform_.Tr.gameObject.AddComponent<MenuCoroutineComponent>();
        menuComponent_.SetCoroutine(new MenuCoroutineFunc(new MenuCoroutineFunc.DelegateFunc(PeriodicUpdates)));
    }

    /// <summary>
    /// 与ダメージ増加率計算
    /// </summary>
    /// <param name="command">コマンドデータ</param>
    /// <returns>計算結果</returns>
    public float CalcPutDamageMagnification(CommandData command)
    {
        // The put-damage and general damage fluctuation bonuses are summed as fractions. An absent
        // state or a non-matching element adds 0. For example, 20 and 10 with a matching element
        // give 0.3.
        float mag = 0;

        AbnormalState state = GetState(AbnormalType.PutDamageFluctuation);
        mag += AbnormalStateExecutor.Execute(command, state as AbnormalElementalFluctuation);

        state = GetState(AbnormalType.DamageFluctuation);
        mag += AbnormalStateExecutor.Execute(command, state as AbnormalElementalFluctuation);

        return mag;
    }

    /// <summary>
    /// 被ダメージ増加率計算
    /// </summary>
    /// <param name="command">コマンドデータ</param>
    /// <param name="weakResult">弱点を突かれたか true:弱点を突かれた</param>
    /// <returns>計算結果</returns>
    public float CalcGetDamageMagnification(CommandData command, out bool weakResult)
    {
        // The received-damage fluctuation, general fluctuation, BaiSema and weak-point fractions
        // are summed. weakResult comes from the weak-point executor alone.
        float mag = 0;

        AbnormalState state = GetState(AbnormalType.GetDamageFluctuation);
        mag += AbnormalStateExecutor.Execute(command, state as AbnormalElementalFluctuation);
        state = GetState(AbnormalType.DamageFluctuation);
        mag += AbnormalStateExecutor.Execute(command, state as AbnormalElementalFluctuation);

        state = GetState(AbnormalType.BaiSema);
        // BaiSema consumes a hit on each call where the element matches. A call can therefore drop
        // its count to zero and flag it.
        mag += AbnormalStateExecutor.Execute(command, state as AbnormalBaiSema);

        state = GetState(AbnormalType.WeakPoint);
        mag += AbnormalStateExecutor.Execute(state as AbnormalWeakPoint, command.EffectType, out weakResult);

        // Remove purges states flagged during this calculation, such as a BaiSema that just ran
        // out.
        Remove();

        return mag;
    }

    /// <summary>
    /// 回復増加率の計算
    /// </summary>
    public void CalcCureMagnification()
    {
        // The totals are rebuilt from scratch, replacing what Setup added. Absent states add 0.
        float put = 0;
        float get = 0;

        AbnormalState state = GetState(AbnormalType.PutCureFluctuation);
        put += AbnormalStateExecutor.Execute(state as AbnormalFluctuation);

        state = GetState(AbnormalType.GetCureFluctuation);
        get += AbnormalStateExecutor.Execute(state as AbnormalFluctuation);

        PutCureMagnification = put;
        GetCureMagnification = get;
    }

    /// <summary>
    /// 弱点にマーカーを設置する
    /// </summary>
    /// <param name="state">弱点状態異常</param>
    private void SetWeakPointMarker(AbnormalWeakPoint state)
    {
        if (state == null)
        {
            return;
        }

        state.SetMarker();
    }

    /// <summary>
    /// 状態異常を取得
    /// </summary>
    /// <param name="type">状態異常種別</param>
    /// <returns>状態異常</returns>
    public AbnormalState GetState(AbnormalType type)
    {
        // Returns null when the type is absent. A state flagged for release is still returned
        // until Remove runs.
        return stateTable_.GetValueOrDefault(type);
    }

    /// <summary>
    /// 一致する種別の全ての状態異常を取得
    /// </summary>
    /// <param name="type">状態異常種別</param>
    /// <returns>状態異常イテレータ</returns>
    public IEnumerable<AbnormalState> GetAllStatesOf(AbnormalType type)
    {
        AbnormalCategory category = type.ToAbnormalCategory();

        // If the type maps to a category, every stored state in that category is yielded,
        // including flagged ones. Otherwise only the entry for that exact type is yielded.
        if (category != AbnormalCategory.None)
        {
            foreach (AbnormalState s in States.Where(s => s.Data.Category == category))
            {
                yield return s;
            }
        }
        else
        {
            AbnormalState s = GetState(type);

            if (s != null)
            {
                yield return s;
            }
        }
    }

    /// <summary>
    /// 状態異常を取得
    /// </summary>
    /// <typeparam name="T">状態異常の型</typeparam>
    /// <param name="type">状態異常種別</param>
    /// <returns>状態異常</returns>
    public T GetState<T>(AbnormalType type) where T : AbnormalState
    {
        // The `as` cast yields null when the stored state is not a T.
        return GetState(type) as T;
    }

    /// <summary>
    /// 解除予定でない状態異常イテレータを取得
    /// </summary>
    /// <returns>状態異常イテレータ</returns>
    public IEnumerable<AbnormalState> GetValidStateList()
    {
        // States flagged for release are skipped; the query is lazy over the live table.
        return States.Where(s => !s.IsRelease);
    }

    /// <summary>
    /// ターン開始時、状態異常管理の更新
    /// </summary>
    public void TurnEnd()
    {
        // Each state updates first; a turn-counted state loses a turn here and flags itself at
        // zero. Remove then purges the flagged states, and the cure totals are rebuilt from what
        // remains.
        foreach (AbnormalState s in States)
        {
            s.Update();
        }

        Remove();

        CalcCureMagnification();
    }

    /// <summary>
    /// 解除予定でない状態異常を持っているか
    /// </summary>
    /// <param name="type">状態異常種別</param>
    /// <returns>持っているか true:持っている</returns>
    public bool HasValidState(AbnormalType type)
    {
        AbnormalState state = GetState(type);

        return (state != null) && (!state.IsRelease);
    }

    /// <summary>
    /// 条件に一致する状態異常をどれか一つ持っているか
    /// </summary>
    /// <param name="predicate">判定条件</param>
    /// <returns>持っているか true:持っている</returns>
    public bool ValidAny(Func<AbnormalState, bool> predicate)
    {
        return GetValidStateList().Any(predicate);
    }

    /// <summary>
    /// 条件に一致する状態異常の数
    /// </summary>
    /// <param name="predicate">判定条件</param>
    /// <returns>一致する状態異常の数</returns>
    public int ValidCount(Func<AbnormalState, bool> predicate)
    {
        return GetValidStateList().Count(predicate);
    }

    /// <summary>
    /// ガードを減らす
    /// </summary>
    /// <param name="amount">減らす量</param>
    /// <returns>ガード硬化状態異常を持っていたか</returns>
    public bool ShieldBreak(int amount)
    {
        bool ret = false;

        // The count drops by amount, and a result at or below zero releases it: a count of 3 and
        // amount 5 gives 0 and flags release. The method returns true whenever a BaiSema is
        // stored, even a permanent or infinite one where nothing is taken off.
        AbnormalBaiSema bai = GetState(AbnormalType.BaiSema) as AbnormalBaiSema;

        if (bai != null)
        {
            bai.CountDown(amount);
            ret = true;
        }

        return ret;
    }

    /// <summary>
    /// アイコンの状態を定時更新する
    /// </summary>
    /// <returns>コルーチン用イテレータ</returns>
    private IEnumerator PeriodicUpdates()
    {
        // Without battle parameters the coroutine ends at once, and the icons never rotate.
        if (!BattleParameter.IsValid)
        {
            yield break;
        }

        while (true)
        {
            // Once the timer passes the rotation time, the next group is shown. UpdateIcon resets
            // the timer and wraps the index after the last group.
            if (waitTime_ > BattleParameter.Param.AbnormalStateRotationTime)
            {
                ++(groupIndex_);

                // 状態異常アイコン再表示
                UpdateIcon();
            }

            // Frame time is accumulated, and yield return null resumes on the next frame.
            waitTime_ += Time.deltaTime;
            yield return null;
        }
    }
    #endregion
}

//-------------------------------------------------------------------------
/// <summary>
/// カウント方式の状態異常
/// </summary>
/// <typeparam name="T">状態異常の型</typeparam>
public class AbnormalStateCount<T> : AbnormalStateTemplate<T> where T : AbnormalStateCount<T>
{
    #region フィールド

    /// <summary>
    /// 無限カウントの器
    /// </summary>
    private const int infinityValue_ = 2147483647;

    #endregion

    #region コンストラクタ

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="data">状態異常データ</param>
    /// <param name="count">加算パラメータ</param>
    public AbnormalStateCount(AbnormalStateData data, int count)
    : base(data)
    {
        // A negative count marks the state as infinite, and CountDown then leaves it unchanged.
        Count = count;
        InfinityCount = (Count < 0);
    }

    #endregion

    #region プロパティ

    public int Count { get; private set; }

    public bool InfinityCount { get; private set; }

    /// <summary>
    /// The count is the value CanOverWrite compares for every counted ailment.
    /// </summary>
    public sealed override int AddedOptionValue
    {
        get { return Count; }
    }

    #endregion

    #region メソッド

    /// <summary>
    /// カウントを減らす
    /// </summary>
    /// <param name="num">減らす数</param>
    /// <returns>カウントを減らしたか</returns>
    public virtual bool CountDown(int num = 1)
    {
        // Permanent or infinite states keep their count and report false.
        if (Permanent || InfinityCount)
        {
            return false;
        }

        Count -= num;

        // The count is clamped at zero, and the state is flagged. For example, a count of 2 minus
        // 3 gives 0 and a release.
        if (Count <= 0)
        {
            Count = 0;
            SetRelease();
        }

        return true;
    }

    /// <summary>
    /// 上書き内部処理
    /// </summary>
    /// <param name="state">新規状態異常</param>
    /// <returns>上書き可否 true:可</returns>
    protected override bool OverWriteImpl(T state)
    {
        // The newcomer's count replaces the current one; it is not added. A current count of 3
        // overwritten by a newcomer with 5 becomes 5.
        Count = state.Count;
        InfinityCount = state.InfinityCount;

        return base.OverWriteImpl(state);
    }
    #endregion
}

//-------------------------------------------------------------------------
/// <summary>
/// 状態異常の基礎データ
/// </summary>
[Serializable]
public class AbnormalStateData
{
    #region フィールド

    /// <summary>
    /// Each field stays null when its name in the master data is empty, and the matching property
    /// then returns null.
    /// </summary>
    private CachedGameObject bulletEffect_ = null;
    private CachedGameObject charaEffect_ = null;
    private CachedGameObject icon = null;
    #endregion

    #region コンストラクタ

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="masterData">マスターデータ</param>
    public AbnormalStateData(AbnormalStateMasterData masterData)
    {
        MasterData = masterData;

        // A non-empty name is prefixed with its subfolder under the effect data folder.
        if (MasterData.bulletEffect_.Length > 0)
        {
            bulletEffect_ = new CachedGameObject("BulletEffect/" + MasterData.bulletEffect_, ResourceLoader.DataFolder.Effect);
        }

        if (MasterData.charaEffect_.Length > 0)
        {
            charaEffect_ = new CachedGameObject("ConditionEffect/" + MasterData.charaEffect_, ResourceLoader.DataFolder.Effect);
        }

        if (MasterData.iconName_.Length > 0)
        {
            icon = new CachedGameObject("ConditionEffect/" + MasterData.iconName_, ResourceLoader.DataFolder.Effect);
        }
    }

    #endregion

    #region プロパティ

    private AbnormalStateMasterData MasterData { get; set; }

    /// <summary>
    /// 識別用ID
    /// </summary>
    public string Id
    {
        get { return MasterData.id_; }
    }

    /// <summary>
    /// 状態異常名
    /// </summary>
    public string Name
    {
        get { return MasterData.name_; }
    }

    /// <summary>
    /// 状態異常カテゴリ
    /// </summary>
    public AbnormalCategory Category
    {
        get { return MasterData.category_; }
    }

    /// <summary>
    /// 状態異常種別
    /// </summary>
    public AbnormalType Type
    {
        get { return MasterData.Type; }
    }

    /// <summary>
    /// 効果値タイプ
    /// </summary>
    public int OptionValue
    {
        get { return MasterData.optionValue_; }
    }

    /// <summary>
    /// 効果値
    /// </summary>
    public int EffectValue
    {
        get { return MasterData.effectValue_; }
    }

    /// <summary>
    /// 再生するエフェクト
    /// </summary>
    public GameObject BulletEffect
    {
        // Returns null when the master data names no bullet effect.
        get { return (bulletEffect_ != null) ? bulletEffect_.I : null; }
    }

    /// <summary>
    /// キャラクターに発生するエフェクト
    /// </summary>
    public GameObject CharaEffect
    {
        get { return (charaEffect_ != null) ? charaEffect_.I : null; }
    }

    /// <summary>
    /// 状態異常アイコン
    /// </summary>
    public GameObject Icon
    {
        get { return (icon != null) ? icon.I : null; }
    }

    /// <summary>
    /// 状態異常回復可否
    /// </summary>
    public bool IsRepair
    {
        get { return MasterData.isRepair_; }
    }

    /// <summary>
    /// 状態異常削除可否
    /// </summary>
    public bool IsRemove
    {
        get { return MasterData.isRemove_; }
    }

    /// <summary>
    /// 付加ID
    /// </summary>
    public string AdditionalID
    {
        get { return MasterData.additionalId_; }
    }

    #endregion

    #region メソッド

    /// <summary>
    /// 状態異常データ読み込み
    /// </summary>
    /// <param name="id">状態異常ID</param>
    /// <returns>状態異常データ</returns>
    public static AbnormalStateData Load(string id)
    {
        // If the master lookup yields null, the overload below returns null too.
        return Load(AbnormalStateMasterData.Load(id));
    }

    /// <summary>
    /// 状態異常データ読み込み
    /// </summary>
    /// <param name="master">状態異常マスターデータ</param>
    /// <returns>状態異常データ</returns>
    public static AbnormalStateData Load(AbnormalStateMasterData master)
    {
        if (master == null)
        {
            return null;
        }

        return new AbnormalStateData(master);
    }
    #endregion
}

//-------------------------------------------------------------------------
/// <summary>
/// 状態異常の有効性クラス
/// </summary>
public static class AbnormalStateExecutor
{
    #region メソッド

    // AbnormalKnockOut

    /// <summary>
    /// 状態異常の有効性チェックを行う
    /// </summary>
    /// <typeparam name="T">攻撃アバターの型</typeparam>
    /// <param name="info">ヒット情報</param>
    /// <param name="state">対象状態異常</param>
    public static void Execute<T>(BattleHitInfo<T> info, AbnormalKnockOut state) where T : IBattleAvatarModel<T>
    {
        // Every overload returns early for a null state. Callers can therefore pass GetState(...)
        // cast with `as` directly.
        if (state == null)
        {
            return;
        }

        // 戦死・昏倒済みなら宣言コマンドかどうかに限らず、判定をしない
        if (info.Reciever.IsDeadOrAsphyxial)
        {
            // A receiver that is already dead or asphyxial is skipped.
            return;
        }

        BattleAvatar<T> reciever = info.Reciever;

        reciever.Model.PlayReactionAnimation(ReactionType.DamageSoft);
        // The receiver takes a fixed hit equal to its own MaxHp. The state is then flagged so it
        // fires only once.
        reciever.ExecuteHit(reciever, EffectType.AttackFixed, reciever.MaxHp, "戦闘不能");

        state.SetRelease();
    }

    // AbnormalApraxia

    /// <summary>
    /// 行動不能になるかの判定を行う
    /// </summary>
    /// <typeparam name="T">攻撃アバターの型</typeparam>
    /// <param name="avatar">アバター</param>
    /// <param name="state">対象状態異常</param>
    public static void Execute<T>(BattleAvatar<T> avatar, AbnormalApraxia state) where T : IBattleAvatarModel<T>
    {
        if (state == null)
        {
            return;
        }

        // Marks the avatar as unable to act; nothing in this method restores it.
        avatar.IsActable = false;
    }

    // AbnormalCursedFlame

    /// <summary>
    /// 状態異常の有効性チェックを行う
    /// </summary>
    /// <typeparam name="T">攻撃アバターの型</typeparam>
    /// <param name="info">ヒット情報</param>
    /// <param name="state">対象状態異常</param>
    /// <param name="isDeathMoment">死亡時の発動か</param>
    public static void Execute<T>(BattleHitInfo<T> info, AbnormalCursedFlame state, bool isDeathMoment) where T : IBattleAvatarModel<T>
    {
        // No actors means there is no attacker and receiver to work with, so nothing happens.
        if (state == null || !info.HasActors)
        {
            return;
        }

        // 戦死・昏倒済みなら宣言コマンドかどうかに限らず、判定をしない
        // 怨炎Dは状態異常回復から考えると、攻撃がヒットした瞬間のみダメージ無効となる
        // ただし死亡時に戦死状態へ推移したことに対するダメージ追加となる場合は、また状態が異なるので除去は実行しない
        if (info.Reciever.IsDeadOrAsphyxial && !isDeathMoment)
        {
            // A dead or asphyxial receiver is skipped unless the call comes at the moment of
            // death.
            return;
        }

        // 効果の無効化
        if (info.Attacker.Data.AbilityController.HasValidAbility(AbilityProperty.BattleAbilityType.AntiCursedFlame))
        {
            // An attacker with the AntiCursedFlame ability triggers nothing.
            return;
        }

        // The damage state goes into the attacker's own control, with the flame's EffectValue as
        // addParam. The receiver is passed as avatar, so Create takes the receiver's alignment
        // order. The result is null if the attacker's table is full.
        AbnormalState d = info.Attacker.Data.AbnormalControl.Add(state.CursedDamage, state.EffectValue, info.Reciever);

        if (d != null)
        {
            // Bullets spawn only when Add returned a state, whether new or overwritten.
            state.ExecuteDamageBullet(d, info.Attacker);
        }
    }

    // AbnormalCursedDamage

    /// <summary>
    /// アバターに呪炎ダメージを与えるなどの処理
    /// </summary>
    /// <typeparam name="T">攻撃アバターの型</typeparam>
    /// <param name="avatar">アバター</param>
    /// <param name="state">対象状態異常</param>
    public static void Execute<T>(BattleAvatar<T> avatar, AbnormalCursedDamage state) where T : IBattleAvatarModel<T>
    {
        if (state == null)
        {
            return;
        }
            
        avatar.Model.PlayReactionAnimation(ReactionType.DamageSoft);
        // The damage amount is the state's AddedOptionValue, applied as a normal attack hit. The
        // state is then flagged so the damage lands once.
        avatar.ExecuteHit(avatar, EffectType.Attack, state.AddedOptionValue, "怨炎D");
        state.OnDamage(avatar.Model.AbnormalEffectHolder.transform);
        state.SetRelease();
    }

    // AbnormalPoison

    /// <summary>
    /// 状態異常の有効性チェックを行う
    /// </summary>
    /// <typeparam name="T">攻撃アバターの型</typeparam>
    /// <param name="avatar">アバター</param>
    /// <param name="state">対象状態異常</param>
    public static void Execute<T>(BattleAvatar<T> avatar, AbnormalPoison state) where T : IBattleAvatarModel<T>
    {
        if (state == null)
        {
            return;
        }

        avatar.Model.PlayReactionAnimation(ReactionType.DamageSoft);
        // The damage amount comes from the poison state using the avatar's data.
        avatar.ExecuteHit(avatar, EffectType.Attack, state.GetDamageAmount(avatar.Data), "毒");
    }

    // AbnormalParalysis

    /// <summary>
    /// 状態異常の有効性チェックを行う
    /// </summary>
    /// <typeparam name="T">攻撃アバターの型</typeparam>
    /// <param name="avatar">アバター</param>
    /// <param name="state">対象状態異常</param>
    public static void Execute<T>(BattleAvatar<T> avatar, AbnormalParalysis state) where T : IBattleAvatarModel<T>
    {
        if (state == null)
        {
            return;
        }

        Battle battle = Battle.Instance;
        // The state triggers when the roll is at most EffectValue. For example, an EffectValue of
        // 30 triggers on any roll of 30 or less.
        int hitCode = battle.Random.Range(0, 100);

        if (hitCode <= state.EffectValue)
        {
            // Reuses the Apraxia overload, so the avatar is made unable to act.
            Execute(avatar, (AbnormalApraxia)state);
        }
    }

    // AbnormalMentalPoison

    /// <summary>
    /// 状態異常の有効性チェックを行う
    /// </summary>
    /// <typeparam name="T">攻撃アバターの型</typeparam>
    /// <param name="avatar">アバター</param>
    /// <param name="state">対象状態異常</param>
    public static void Execute<T>(BattleAvatar<T> avatar, AbnormalMentalPoison state) where T : IBattleAvatarModel<T>
    {
        if (state == null)
        {
            return;
        }
            
        avatar.Model.PlayReactionAnimation(ReactionType.DamageSoft);
        // EffectValue is used directly as the damage of an AttackSp hit.
        avatar.ExecuteHit(avatar, EffectType.AttackSp, state.EffectValue, "精神毒");
    }

    // AbnormalElementalFluctuation

    /// <summary>
    /// プレイヤー側とエネミー側のダメージの増減
    /// </summary>
    /// <param name="command">コマンドデータ</param>
    /// <param name="state">対象状態異常</param>
    /// <returns>計算結果</returns>
    /// <remarks>アバターを指定して計算した方が良いと思われます</remarks>
    public static float Execute(CommandData command, AbnormalElementalFluctuation state)
    {
        float amount = 0;

        if (state == null)
        {
            return amount;
        }

        // A state with no element applies to every command. Otherwise it applies only when the
        // command's element matches.
        if ((state.Element != Element.None) && (state.Element != command.Element))
        {
            return amount;
        }

        return Execute(state);
    }

    // AbnormalFluctuation

    /// <summary>
    /// プレイヤー側とエネミー側のHPの増減
    /// </summary>
    /// <param name="state">対象状態異常</param>
    /// <returns>計算結果</returns>
    /// <remarks>回復対象と回復者で使用するステートが違うので注意</remarks>
    public static float Execute(AbnormalFluctuation state)
    {
        float amount = 0;

        if (state == null)
        {
            return amount;
        }

        // The percentage becomes a fraction: 20 gives 0.2 and -10 gives -0.1.
        amount = state.EffectValue / 100.0f;

        return amount;
    }

    // AbnormalBaiSema

    /// <summary>
    /// ガード硬化発動
    /// </summary>
    /// <param name="command">コマンドデータ</param>
    /// <param name="state">対象状態異常</param>
    /// <returns>軽減量</returns>
    public static float Execute(CommandData command, AbnormalBaiSema state)
    {
        if (state == null)
        {
            return 0;
        }

        // Delegates to BaiSema.Execute with the command's element, which uses up a hit when the
        // element matches.
        return state.Execute(command.Element);
    }

    // AbnormalWeakPoint

    /// <summary>
    /// 弱点状態異常発動
    /// </summary>
    /// <param name="state">対象状態異常</param>
    /// <param name="type">効果種別</param>
    /// <param name="result">弱点を突かれたか true:弱点を突かれた</param>
    /// <returns>計算結果</returns>
    public static float Execute(AbnormalWeakPoint state, EffectType type, out bool result)
    {
        result = false;

        // Only Attack and AttackFixed effects can hit a weak point; any other type leaves result
        // false.
        if ((type != EffectType.Attack) && (type != EffectType.AttackFixed))
        {
            return 0.0f;
        }

        if (state == null)
        {
            return 0.0f;
        }

        if (!state.Enable)
        {
            return 0.0f;
        }

        if (!state.IsWeak)
        {
            return 0.0f;
        }

        result = true;
        // Only when every check passes is result true and the percentage returned as a fraction.
        float amount = state.EffectValue / 100.0f;

        return amount;
    }

    // AbnormalReplacement

    /// <summary>
    /// にわか幸運マーカー準備
    /// </summary>
    /// <param name="attacker">加害アバター</param>
    /// <param name="target">ターゲットアバター</param>
    /// <param name="command">対象のコマンドデータ</param>
    /// <returns>ターゲットマーカーコントローラー</returns>
    public static AbnormalReplacementMarkerController Setup(BattleAvatar<BattleAvatarModel> attacker, BattleAvatar<BattleAvatarModel> target, CommandData command)
    {
        if (attacker.N(a => a.Data.AbilityController.HasValidAbility(AbilityProperty.BattleAbilityType.AntiReplacement)))
        {
            // The AntiReplacement check is passed to N, and a true result ends setup with null.
            return null;
        }

        if(target == null)
        {
            return null;
        }

        if(!target.Data.AbnormalControl.HasValidState(AbnormalType.Replacement))
        {
            // The target must hold a Replacement that is not flagged for release.
            return null;
        }

        if (attacker.Data.Team == target.Data.Team)
        {
            // Allies of the attacker never trigger the marker.
            return null;
        }

        if (command.TargetType == TargetType.EntireEnemy)
        {
            // Whole-enemy and previous-hit-group commands are excluded, as is Escape below.
            return null;
        }

        if (command.TargetType == TargetType.EntirePrevHit)
        {
            return null;
        }
        
        if (command.EffectType == EffectType.Escape)
        {
            return null;
        }

        var allies = target.ruler_.GetIAliveAllies(target.Data.Team);

        if (allies.CountOrDefault() <= 1)
        {
            // The target's team needs at least two living allies, or no marker is set up.
            return null;
        }

        AbnormalReplacement state = target.Data.AbnormalControl.GetState<AbnormalReplacement>(AbnormalType.Replacement);
        // An ally is drawn with the battle's random source and handed to the state to build the
        // marker.
        var markerType = state.SetupMarker(attacker, target, allies.Random(Battle.Instance.Random), command);

        return markerType;
    }
    #endregion
}
