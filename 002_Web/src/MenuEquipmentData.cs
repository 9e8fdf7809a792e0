/// <summary>
/// メニューで表示用のデータ
/// </summary>
public class MenuEquipmentData
{
    /// <summary>
    /// data may be null, and GetImage then returns a holder with no image.
    /// </summary>
    public MenuEquipmentData(EquipmentData data)
    {
        Data = data;
    }

    /// <summary>
    /// お気に入りかどうか
    /// </summary>
    public bool Favorite
    {
        get; set;
    }

    public EquipmentData Data
    {
        get; private set;
    }

    /// <summary>
    /// 画像をセットする。
    /// </summary>
    public MenuImageHolderData GetImage(MenuImageLoadType typeId)
    {
        var menuImageManager = MenuImageManager.Instance;
        var data = Data;
        // A missing equipment, or a MasterId of 0 or below, gets a holder whose image is set to
        // null instead of an icon lookup.
        if (data != null && data.MasterId > 0)
        {
            return menuImageManager.GetIconEquipment(data.Icon, typeId);
        }
        else
        {
            var res = new MenuImageHolderData();
            res.SetImage(null);
            return res;
        }
    }
}
