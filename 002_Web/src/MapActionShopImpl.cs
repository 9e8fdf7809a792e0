using System.Collections;

/// <summary>
/// Shop point. In asks whether to enter, Action opens the item list (each purchase is sent by the
/// buy dialog), and Out shows the closing line.
/// </summary>
public class MapActionShopImpl : MapActionImpl
{
    //MARK: -
    //MARK: Member Variables

    MapActionShopMasterData shopData_;

    /// <summary>
    /// Set by the window in In and read in Action. It stays false if In was skipped.
    /// </summary>
    bool isAction_;

    //MARK: -
    //MARK: Constructor

    public MapActionShopImpl( MapActionData data, MapAction owner )
        : this( data, owner, MapActionShopMasterDataBundle.Load( data.actionId_ ) )
    {
    }

    protected MapActionShopImpl( MapActionData data, MapAction owner, MapActionShopMasterData shopData )
        : base( data, owner )
    {
        shopData_ = shopData;
    }

    protected override MapAbilityFilterType FilterType
    {
        get { return MapAbilityFilterType.Fee; }
    }

    //MARK: -
    //MARK: Abstract IMPL

    public override IEnumerator In( int charaId, string message )
    {
        ShowActionHeader();
        Owner.AddRestorePoint();

        if( Owner.IsSkipLuaAction == false )
        {
            isAction_ = false;
            yield return ActionHud.OpenShopWindow( charaId, message ?? "APShopInMsg".ToMixed(), result => { isAction_ = result; } );
        }
    }

    public override IEnumerator Action()
    {
        Owner.AddRestorePoint();

        if( Owner.IsSkipLuaAction == false )
        {
            AddActionCount();
            if( isAction_ )
            {
                yield return ActionHud.CloseStoreWindow();
                yield return ActionHud.OpenShopList( shopData_, Owner.MasterData.id_, Owner.ActionPointUniqueId, OnPurchased );
            }
        }
    }

    /// <summary>
    /// A purchase the server accepted: its price is paid and its wares kept, as the inn pays its fee.
    /// </summary>
    void OnPurchased( MapActionShopBuyDialog.BuyInfo info )
    {
        if( GameData != null )
        {
            GameData.UseZenny( info.price_ * info.num_ );
            GameData.AddItems( info.reward_ );
            // A purchase counts for the quest's missions, on every player's record in a multi quest.
            GameData.MissionRecord.AddRecordValue( MissionClearType.BuyCount, 1 );
            if( MapBody.IsMultiConnect ) { MapBody.GetMultiController().SendAddMissionRecordParam( MissionClearType.BuyCount, 1 ); }
        }
        Solve();
    }

    public override IEnumerator Out( int charaId, string message )
    {
        Owner.AddRestorePoint();

        if( Owner.IsSkipLuaAction == false )
        {
            yield return ActionHud.OpenShopWindow( charaId, message ?? "APShopOutMsg".ToMixed(), null );
            yield return ActionHud.CloseStoreWindow();
        }
        ShowHeader();
    }

    protected override string GetPrefabNameWithoutPrefix()
    {
        return "Shop";
    }

    public override MapPointNoticeFlag GetPointNoticeFlag()
    {
        return MapPointNoticeFlag.Shop;
    }
}
