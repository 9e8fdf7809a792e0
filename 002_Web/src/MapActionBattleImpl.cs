/*
 * Runs a battle at a map action point and stores its outcome for the map script. Action and
 * OnDirectBattle follow the same path. They record a restore point. Unless the Lua action is being
 * skipped, they either replay a cached battle result or start a live battle, then write the result
 * to a local variable and send telemetry. Action also solves the point on a win and shows the
 * encounter fog before a live battle. OnDirectBattle writes to a caller-named variable and passes
 * a continuable flag. Solving on a win raises the mission win count in OnSolved.
 */
using System.Collections;


public class MapActionBattleImpl : MapActionImpl
{
    //MARK: -
    //MARK: NestedType

    //MARK: -
    //MARK: Member Variable

    MapActionBattleMasterData battleData_;



    //MARK: -
    //MARK: Constructor

    public MapActionBattleImpl( MapActionData data, MapAction owner ) : base(data, owner)
    {
        // Master data is looked up once by the action id and is used for the battle id, the enemy
        // group and the icon.
        battleData_ = MapActionBattleMasterDataBundle.Load(data.actionId_);
    }



    //MARK: -
    //MARK: Processing

    protected MapActionBattleMasterData BattleData
    {
        get { return battleData_; }
    }



    //MARK: -
    //MARK: Abstract IMPL
    public override IEnumerator Action()
    {
        // The count goes up even when the Lua action is skipped, because this call sits outside
        // the skip check.
        AddActionCount();

        //中断できるようアクション開始時点を記録。教えてログからのアクション開始のみのセーブバック。演出で止まっているときにアクション開始させるとフラグ操作などおかしくなる
        Owner.AddRestorePoint();

        //教えてログ実行中 ＆ 戦闘前なのでスキップ
        if( Owner.IsSkipLuaAction ==false )
        {
            BattleInfo.GameState result = BattleInfo.GameState.Progress;
            // When the cache matches, the stored result is replayed and no fog or live battle is
            // shown.
            if (Cache.IsMatchActionKeyCodeOrDefault())
            {
                yield return MapBattle.BattleResultCacheApply(r => 
                    {
                        result = r;
                    });
            }
            else
            {
                yield return WaitForSpawnFog();
                yield return OnBattle(BattleData.id_, BattleData.enemyGroupId_, r =>
                    {
                        // A null battle result leaves the state at Progress, which is then
                        // converted and stored like any other outcome.
                        result = r?.GameResult ?? BattleInfo.GameState.Progress;
                    });
            }
            
            var variable = Owner.GetVariableData(ActionVariableType.Local);
            // Map scripts read the converted result under this fixed name, so it must stay in step
            // with them.
            variable.SetValue("__battle_result__", (int)BattleInfo.ToMapBattleResult(result), isMine:false);

            SendActionTelemetry((int)BattleInfo.ToMapBattleResult(result));
            // A win solves the point only while MapBody exists and the last web request did not
            // fail. Any other result never solves it.
            if (SingletonBehaviour<MapBody>.IsValid && !SingletonBehaviour<MapBody>.Instance.MapData.PrevWebRequestError)
            {
                if (result == BattleInfo.GameState.Win)
                {
                    Solve();
                }
            }
        }

        // The closing restore point is added only when there was no web error, so a failed request
        // leaves the earlier point as the place to resume.
        if (SingletonBehaviour<MapBody>.IsValid && !SingletonBehaviour<MapBody>.Instance.MapData.PrevWebRequestError)
        {
            Owner.AddRestorePoint();
		}
    }

    protected IEnumerator WaitForSpawnFog()
    {
        // An invalid unique id means there is no point to place fog at, so the battle starts
        // without the 0.8 second wait.
        if( !UniqueMasterData.IsValidId( Owner.ActionPointUniqueId ) ) yield break; 

        if( SingletonBehaviour<ActionPointManager>.IsValid )
        {
            var actionPoint = SingletonBehaviour<ActionPointManager>.Instance.GetActionPointOrDefault( Owner.ActionPointUniqueId );
            if( actionPoint != null )
            {
                var pos = actionPoint.InitLocalPoint;
                SingletonBehaviour<ActionPointManager>.Instance.SpawnEncountFog( pos );
                yield return new UnityEngine.WaitForSeconds(0.8f);//フォグ出現演出を見せるため少しだけ待ってあげる
            }
        }

        yield break;
    }

    public IEnumerator OnDirectBattle(string resultVariable, bool continuable)
    {
        //中断できるようアクション開始時点を記録。教えてログからのアクション開始のみのセーブバック。演出で止まっているときにアクション開始させるとフラグ操作などおかしくなる
        Owner.AddRestorePoint();

        //教えてログ実行中 ＆ 戦闘前なのでスキップ
        if( Owner.IsSkipLuaAction == false && Owner.MasterData != null )
        {
            BattleInfo.GameState result = BattleInfo.GameState.Progress;
            var variableData = Owner.GetVariableData(ActionVariableType.Local);

            // A missing cache counts as no match, so a live battle is started.
            bool isMatch = Cache != null ? Cache.IsMatchActionKeyCode : false;
            if( isMatch == false )
            {
                yield return OnBattle(BattleData.id_, BattleData.enemyGroupId_, continuable, r =>
                {
                    result = r?.GameResult ?? BattleInfo.GameState.Progress;
                });
            }
            else
            {
                yield return MapBattle.BattleResultCacheApply(r =>
                {
                    result = r;
                });
            }
                                   
            // Unlike Action, this path never calls Solve, so the caller must act on the value
            // stored in resultVariable.
            variableData.SetValue(resultVariable, (int)BattleInfo.ToMapBattleResult(result), false);
            
            SendActionTelemetry((int)BattleInfo.ToMapBattleResult(result));

        }

        if( SingletonBehaviour<MapBody>.IsValid && !SingletonBehaviour<MapBody>.Instance.MapData.PrevWebRequestError )
        {
            Owner.AddRestorePoint();
		}
    }



    //MARK: -
    protected override string GetPrefabNameWithoutPrefix()
    {
        return "Enemy";
    }

    public override MapPointNoticeFlag GetPointNoticeFlag()
    {
        return MapPointNoticeFlag.Battle;
    }

    protected override void OnSolved(bool firstSolve)
    {
        if( GameData != null )
        {
            // firstSolve is ignored, so every solve through this action adds one win. In a
            // multiplayer session the same amount is also sent to the multi controller.
            GameData.MissionRecord.BattleWinNum++;
            if( MapBody.IsMultiConnect )
            {
                MapBody.GetMultiController().SendAddMissionRecordParam( MissionClearType.BattleWinCount, 1 );
            }
        }
    }

	protected override UnityEngine.Sprite LoadIconSpriteForReplace()
	{
		// Replaces the generic enemy icon with the small character icon named in the battle master
		// data.
		return CharaIconUtility.LoadCharaSdIcon(battleData_.iconYaorozuId_);
	}
}
