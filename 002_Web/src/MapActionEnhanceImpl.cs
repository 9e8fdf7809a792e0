/*
 * Runs the enhancement stop as three phases. In shows an intro window with a default message when
 * none is given and stores the player's yes/no in isAction_. Action, on yes, closes the store
 * window and opens the enhance window. An enhancement there marks a telemetry flag and solves the
 * point, and closing it brings the action header back. Telemetry is sent on every non-skipped
 * Action, declined or not, and the flag is then cleared. Out always shows the confirm message,
 * closes the store window and restores the header.
 */
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// カワウからの強化
/// </summary>
public class MapActionEnhanceImpl : MapActionImpl
{
    //MARK: -
    //MARK: Constant
    const int enhanceCharaId_ = 1008;//ミラージュ

    //MARK: -
    //MARK: Member Variables
    public bool isAction_;
    MapActionEnhanceMasterData enhanceData_;

    //MARK: -
    //MARK: Constructor
    public MapActionEnhanceImpl(MapActionData data, MapAction owner) : base(data, owner)
    {
        enhanceData_ = MapActionEnhanceMasterDataBundle.Load(data.actionId_);
    }

    protected override MapAbilityFilterType FilterType
    {
        get { return MapAbilityFilterType.Fee; }
    }


    //MARK: -
    //MARK: Abstract IMPL

    public override IEnumerator In(int charaId, string message)
    {
        ShowActionHeader();

        //中断できるようアクション開始時点を記録。教えてログからのアクション開始のみのセーブバック。演出で止まっているときにアクション開始させるとフラグ操作などおかしくなる
        Owner.AddRestorePoint();

        //教えてログ実行中なのでスキップ
        if( Owner.IsSkipLuaAction ==false )
        {
            if( message == null )
            {
                message = MixedTextMasterData.GetValue("MapEnhanceOpeningMsg");
            }

            // The callback's boolean becomes isAction_, which decides whether Action opens the
            // enhance window.
            yield return ActionHud.OpenEnhanceIntroWindow(charaId, message ,
                result => { isAction_ = result; } );
        }
    }

    public override IEnumerator Action()
    {
        //中断できるようアクション開始時点を記録。教えてログからのアクション開始のみのセーブバック。演出で止まっているときにアクション開始させるとフラグ操作などおかしくなる
        Owner.AddRestorePoint();

        //教えてログ実行中なのでスキップ
        if( Owner.IsSkipLuaAction == false )
        {
            AddActionCount();

            if( isAction_ )
            {
                var winEvent = ActionHud.CloseStoreWindow();
                yield return winEvent;
                
				// The first callback runs on an enhancement. It sets the telemetry flag before
				// solving so the later read sees 1.
				yield return ActionHud.OpenEnhanceWindow(enhanceData_, Owner.MasterData.id_, Owner.ActionPointUniqueId, ()=>
                {
					SetLocalVariable(enhTelemAddDataKey_, 1, false);
					OnEnhance();
				}, ()=>ShowActionHeader());
            }
			
			// Also reached when the player declined, so telemetry is sent with the default for a
			// missing key.
			int shopTelemAddData = GetLocalVariableOrDefault(enhTelemAddDataKey_);
			SendActionTelemetry(shopTelemAddData);
        }
        // Cleared even when skipped, so a stale flag never carries into the next visit.
        RemoveLocalVariable(enhTelemAddDataKey_, false);
    }

    public override IEnumerator Out(int charaId, string message)
    {
        //中断できるようアクション開始時点を記録。教えてログからのアクション開始のみのセーブバック。演出で止まっているときにアクション開始させるとフラグ操作などおかしくなる
        Owner.AddRestorePoint();
        
        // Out has no skip check, so the confirm window opens even while the Lua action is being
        // skipped.
        if( message == null )
        {
            message = MixedTextMasterData.GetValue( "MapEnhanceConfirm" );
        }

        //中断できるようアクション開始時点を記録。教えてログからのアクション開始のみのセーブバック。演出で止まっているときにアクション開始させるとフラグ操作などおかしくなる
        Owner.AddRestorePoint();

        yield return ActionHud.OpenEnhanceIntroWindow( charaId, message, null );
        var winEvent = ActionHud.CloseStoreWindow();
        yield return winEvent;

        ShowHeader();
    }
    

    //MARK: -
    //MARK: Specific IMPL

	public void OnEnhance()
    {
        Solve();
    }



    //MARK: -
    //MARK: Override IMPL
    protected override void OnSolved(bool firstSolve)
    {
    }
    protected override string GetPrefabNameWithoutPrefix()
    {
        return "Enhance";
    }

    public override MapPointNoticeFlag GetPointNoticeFlag()
    {
        return MapPointNoticeFlag.Enhance;
    }	
    

    //MARK: -
    //MARK: Public Static
    public static int GetEnhanceCharaId()
    {
        // Returns the fixed enhance character id 1008.
        return enhanceCharaId_;
    }
	
	//MARK: -
	//MARK: Constant
	const string enhTelemAddDataKey_ = "__enhTelemAddData__";
}
