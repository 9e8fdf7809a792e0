/// <summary>
/// Pharmacy point: a shop selling the items of its shop tables at their own price.
/// </summary>
public class MapActionPharmacyImpl : MapActionShopImpl
{
    public MapActionPharmacyImpl( MapActionData data, MapAction owner )
        : base( data, owner, ToShopData( MapActionPharmacyMasterDataBundle.Load( data.actionId_ ) ) )
    {
    }

    static MapActionShopMasterData ToShopData( MapActionPharmacyMasterData pharmacy )
    {
        return new MapActionShopMasterData { id_ = pharmacy.id_, shopTableIds_ = pharmacy.shopTableIds_, priceChangeRate_ = 1f };
    }

    protected override string GetPrefabNameWithoutPrefix()
    {
        return "Pharmacy";
    }
}
