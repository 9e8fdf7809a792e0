/*
 * Drives the present exchange with a character at a communication point. In saves the character's
 * current likability and opens the present window unless the cache already matches. A
 * NormalPresent or SuccessPresent result solves the point and sends the state as telemetry. Action
 * then plays the reaction, using the saved likability. It writes the reaction result to the
 * variable given by RegisterResultVariableId, if one was registered before Action. The window is
 * hidden and the header restored after every run, skipped or not.
 */
using System.Collections;



/// <summary>
/// 教えてアクションが実現可能な内容
/// 
/// プレゼント
///  アイテム、武器で行動は終了・且つ、片方成長画面が開く
///  ゼニーまたはグレースポイントで行動は終了
/// 
/// タッチ
///  行動終了。つながり度は振動でアピール
/// 
/// 会話
///  キャラの話をするなど何かの会話を開始する
///     会話終了後、何かスクリプトを実行したり、再度レスさんが話しかけたりする
/// 
/// つながり度確認
///  LvとPt、残りのPtを表示。詳細クリックでPt獲得内容
///</summary>
public class MapActionCommunicationImpl : MapActionImpl
{
    //MARK: -
    //MARK: Member Variable

    MapActionCommunicationMasterData communicationData_;
    /// <summary>
    /// The likability from before the present, passed to the reaction so it starts from the old
    /// value.
    /// </summary>
    int oldLikability_;
    /// <summary>
    /// Set only by the present window callback. When the cache matches, the window is skipped and
    /// the value from any earlier run stays.
    /// </summary>
    MapActionCommunicationWindow.State state_;
    /// <summary>
    /// Empty by default, which makes Action skip writing any result.
    /// </summary>
    string resultVariableId_ = string.Empty;

    //MARK: -
    //MARK: Constructor

    public MapActionCommunicationImpl(MapActionData data, MapAction owner) : base(data, owner)
    {
        communicationData_ = MapActionCommunicationMasterDataBundle.Load(data.actionId_);
    }

    bool IsAction
    {
        get
        {
            // Only these two present states count as a real present. Every other state leads to no
            // solve and no reaction.
            return ( state_ == MapActionCommunicationWindow.State.NormalPresent ||
                     state_ == MapActionCommunicationWindow.State.SuccessPresent);
        }
    }



    //MARK: -
    //MARK: Abstract IMPL

    public override IEnumerator In( int id = 0, string message = "" )
    {
        MapHud.Instance.HideHeader();

        //中断できるようアクション開始時点を記録。教えてログからのアクション開始のみのセーブバック。演出で止まっているときにアクション開始させるとフラグ操作などおかしくなる
        Owner.AddRestorePoint();

        //教えてログ実行中なのでスキップ
        if( Owner.IsSkipLuaAction ==false )
        {
            oldLikability_ = LoadUserData.User.YaorozuLikabilityList.GetLikability(communicationData_.yaorozuId_);
            bool isMatch = Cache != null ? Cache.IsMatchActionKeyCode : false;
            if (isMatch == false)
            {
                yield return ActionHud.OpenCommunicationPresentWindow(Owner.MasterData.id_, message, communicationData_,
                    result =>
                    {
                        state_ = result;
                    });
            }
            if( IsAction )
            {
                Solve();
                SendActionTelemetry((int)state_);
            }
        }

        yield return null;
    }

    public override IEnumerator Action()
    {
        //中断できるようアクション開始時点を記録。教えてログからのアクション開始のみのセーブバック。演出で止まっているときにアクション開始させるとフラグ操作などおかしくなる
        Owner.AddRestorePoint();

        //教えてログ実行中なのでスキップ
        if( Owner.IsSkipLuaAction ==false )
        {
            if (IsAction)
            {
                // Copied to a local so the callback uses the id that was registered when the
                // reaction started.
                string resultVariable = resultVariableId_;
                yield return ActionHud.OpenCommunicationReaction(communicationData_.yaorozuId_, oldLikability_, 
                    result =>
                    {
                        // IDが指定されていなかったら代入処理を行わない
                        if (!resultVariable.IsNullOrEmpty())
                        {
                            var variableData = Owner.GetVariableData(ActionVariableType.Local);
                            // Written with isMine true, unlike the battle result, which passes
                            // false.
                            variableData.SetValue(resultVariable, (int)result, true);
                        }
                    });
            }
		}

        // Runs outside the skip check, so the window is always hidden and the header always comes
        // back.
        yield return ActionHud.HideCommunicationWindow();

        MapHud.Instance.ShowHeader();
    }

    void OnSolve()
    {
        Solve();
    }



    //MARK: -
    //MARK: Override IMPL
    protected override string GetPrefabNameWithoutPrefix()
    {
        return "Grace";
    }
    
    public override MapPointNoticeFlag GetPointNoticeFlag()
    {
        return MapPointNoticeFlag.Communication;
    }
	
    protected override UnityEngine.Sprite LoadIconSpriteForReplace()
	{
		return CharaIconUtility.LoadCharaSdIcon(communicationData_.yaorozuId_);
	}

    /// <summary>
    /// Calling this with no argument clears a previous id, so later reactions store nothing.
    /// </summary>
    public void RegisterResultVariableId(string resultVariableId = "")
    {
        this.resultVariableId_ = resultVariableId;
    }
}
