/*
 * Keeps a battle's resumable cache. Initialize must run first: it loads a locally saved
 * BattleCacheData by battle type and password unless the game opts out. It then either restores
 * enemies, allies and assists from that cache or starts a fresh cache seeded with the allies.
 * Whether a cache was restored steers later calls. When restoring, ExecuteReplayPhase replays,
 * SetWave returns the cached turn and SetAllyActionPhase writes nothing. When not restoring, those
 * calls record wave, enemy, ally and assist snapshots. SetAction and SetBattleFinished write to
 * the cache in either mode, and SetBattleFinished also saves it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class BattleCacheHolder<T> where T : IBattleAvatarModel<T>
{
    /// <summary>
    /// Built in Initialize from CacheData, and executed only when a cache was restored.
    /// </summary>
    private IBattlePhase<T> replayPhase_;

    public BattleCacheData CacheData { get; set; }

    public BattleDropItemHolder DropItemHolder { get { return CacheData.Drop; } }

    public bool IsFirstCache { get; private set; }

    /// <summary>
    /// Settable from outside, which switches whether later SetWave, SetAllyActionPhase and
    /// ExecuteReplayPhase restore or record.
    /// </summary>
    public bool IsRestoreCache { get; set; }

    public IEnumerator Initialize(
        string cachePassword,
        BattleGameData gameData,
        List<BattleCharacterData> allies,
        List<BattleAssistCharacterData> assists)
    {
        // Reset so that a skipped or failed Load leaves it null, which selects the fresh-cache
        // path below.
        CacheData = null;
        yield return Load(gameData, cachePassword, cache => CacheData = cache);
        IsRestoreCache = CacheData != null;
        IsFirstCache = !IsRestoreCache;
        if (!IsRestoreCache)
        {
            CacheData = new BattleCacheData();
        }

        // Applied to either the loaded or the new cache before the replay phase captures it.
        CacheData.SetNoLocalSavedData(gameData, cachePassword);
        replayPhase_ = new ReplayPhase<T>(CacheData);

        if (!IsRestoreCache)
        {
            // A fresh cache is seeded from the allies; the restore path instead copies cached
            // values onto the live data.
            CacheData.Initialize(allies);
        }
        else
        {
            RestoreBattle(gameData, allies, assists);
        }
    }

    private IEnumerator Load(BattleGameData game, string cachePassword, System.Action<BattleCacheData> resultCache)
    {
        // Games that ignore the save cache produce no result, so Initialize starts fresh.
        if (BattleCacheData.IgnoreSaveCache(game))
        {
            yield break;
        }

        var fileName = BattleCacheData.GetCacheDataFileName(game.BattleType);
        using (var loadSync = SaveLoadUtility.LoadByLocal<BattleCacheData>(fileName, SaveLoadFormat.Json, cachePassword))
        {
            yield return loadSync;
            // On a failed load the callback is not invoked and CacheData stays null.
            if (!loadSync.IsSucceed)
            {
                yield break;
            }

            var cacheData = loadSync.Result;
            resultCache(cacheData);
        }
    }

    /// <summary>
    /// Matching is by index: cached enemy i maps to enemy i of the cached wave and ally i to
    /// allies[i], so both lists must keep their caching order. A cache with more entries than the
    /// live list fails on the index. Assists are matched by master Id instead.
    /// </summary>
    private void RestoreBattle(BattleGameData gameData, List<BattleCharacterData> allies, List<BattleAssistCharacterData> assists)
    {
        var wave = gameData.WaveList;
        // 敵
        foreach (var cacheChara in CacheData.Enemies.Select((v, i) => new { v, i }))
        {
            var data = wave[CacheData.WaveNo].EnemyDataList[cacheChara.i];
            data.Status.Hp = cacheChara.v.Status.Hp;
            data.Status.Sp = cacheChara.v.Status.Sp;
            data.Status.Condition = cacheChara.v.Condition;
            data.TurnNo = cacheChara.v.ActionNum;
            data.TableNo = cacheChara.v.TableNo;
            data.IsEscape = cacheChara.v.IsEscape;
            // Cleared first so that restored abnormal states replace, rather than add to, any the
            // data already holds.
            data.AbnormalControl.Clear();

            foreach (var state in cacheChara.v.AbnormalStateList)
            {
                data.AbnormalControl.Restore<T>(state, null);
            }
            data.RebornAbnormals = cacheChara.v.RebornAbnormalStateList;
        }

        // 味方
        foreach (var cacheChara in CacheData.Allies.Select((v, i) => new { v, i }))
        {
            var data = allies[cacheChara.i];
            // ステータス反映
            data.Status.Hp = cacheChara.v.Status.Hp;
            data.Status.Sp = cacheChara.v.Status.Sp;
            // Only allies restore SpecialMana, and only enemies restore turn, table and escape
            // values.
            data.Status.SpecialMana = cacheChara.v.Status.SpecialMana;
            data.Status.Condition = cacheChara.v.Condition;

            // 状態異常
            data.AbnormalControl.Clear();
            foreach (var state in cacheChara.v.AbnormalStateList)
            {
                data.AbnormalControl.Restore<T>(state, null);
            }
            data.RebornAbnormals = cacheChara.v.RebornAbnormalStateList;
        }

        // サポート
        foreach(var cacheAssist in CacheData.AssistCharas)
        {
            // An assist not in the current party is skipped; with duplicate Ids the first match is
            // restored.
            var assist = assists.FirstOrDefault(x => x.CharaData.MasterData.Id == cacheAssist.AssistCharaId);
            if (assist != null)
            {
                assist.Restore(cacheAssist.AssistCommandCount);
            }
        }
    }

    /// <summary>
    /// Does nothing unless a cache was restored; the replay coroutine's last yielded value, if
    /// non-null, is cast to a phase and handed to callback.
    /// </summary>
    public virtual IEnumerator ExecuteReplayPhase(TurnInfo<T> turnInfo, System.Action<BattleInfo.Phase> callback)
    {
        if (!IsRestoreCache)
        {
            yield break;
        }
        var replayCouroutine = replayPhase_.Execute(turnInfo);
        yield return replayCouroutine;
        if(replayCouroutine.Current != null)
        {
            callback((BattleInfo.Phase)replayCouroutine.Current);
        }
    }

    /// <summary>
    /// For example, a restored cache at turn 4 returns 4 without touching the cache, while a fresh
    /// battle records enemies and wave number and returns 1.
    /// </summary>
    public virtual int SetWave(int waveNo, List<BattleAvatar<T>> enemies)
    {
        if (IsRestoreCache)
        {
            return CacheData.TurnNo;
        }

        CacheData.SetEnemyCacheData(enemies);
        CacheData.SetWave(waveNo);
        return 1;
    }

    /// <summary>
    /// Snapshots allies, enemies and assists, then the turn, only while recording.
    /// </summary>
    public virtual void SetAllyActionPhase(int turnNo, BattleMemberList<T> member)
    {
        if (IsRestoreCache)
        {
            return;
        }
        CacheData.SetAllyCacheData(member.AllyAvatars);
        CacheData.SetEnemyCacheData(member.EnemyAvatars);
        SetAssistCharaCacheData(member.AssistAvatar, CacheData.AssistCharas);
        CacheData.SetAllyActionPhase(turnNo);
    }

    /// <summary>
    /// Forwarded even in restore mode, unlike the wave and phase snapshots.
    /// </summary>
    public virtual void SetAction(int actionCharaAlignmentOrder, string commandId, CommandProperty.CommandType commandType, int allyTargetId, int enemyTargetId)
    {
        CacheData.SetAction(actionCharaAlignmentOrder, commandId, commandType, allyTargetId, enemyTargetId);
    }

    /// <summary>
    /// Called in either mode: ally state is rewritten, then the result and the converted reward
    /// list are set before Save.
    /// </summary>
    public void SetBattleFinished(BattleResult data, List<BattleAvatar<T>> allies)
    {
        CacheData.SetAllyCacheData(allies);
        CacheData.BattleGameState = data.GameResult;
        CacheData.ResultReward =
            (data.BattleReward?.rewards.ToDropItemList(true)).SelfOrEmpty().Select(DropItemDataEx.CreateCache).ToList();
        CacheData.Save();
    }

    /// <summary>
    /// Rebuilds caches on each call, adding one entry per assist avatar with its master Id and
    /// counter.
    /// </summary>
    private void SetAssistCharaCacheData(List<BattleAssistAvatar<T>> assists, List<BattleAssistCharaCacheData> caches)
    {
        caches.Clear();
        foreach(var assist in assists)
        {
            var cache = new BattleAssistCharaCacheData();
            cache.AssistCharaId = assist.Data.CharaData.MasterData.Id;
            cache.AssistCommandCount = new BattleAssistCharacterData.CommandCount();
            foreach (var count in assist.Data.AssistCommandCount)
            {
                cache.AssistCommandCount[count.Key] = count.Value;
            }

            BattleAssistCharacterData.CommandCount dic;
            assist.Data.AssistCommandCount.ToDictionary(key => key.Key, value => value.Value, out dic);
            // The entry ends with the dictionary produced through ToDictionary's out parameter,
            // replacing the one filled by the loop above.
            cache.AssistCommandCount = dic;
            caches.Add(cache);
        }
    }
}
