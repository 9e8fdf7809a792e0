/// <summary>
/// Wraps a MenuCharacterData as attached data and pairs it with a player unique id, which is 0 when
/// the one-argument constructor is used.
/// </summary>
public class MenuYaorozuInfo : MenuDataAttachObject<MenuCharacterData>
{
    ulong playerUniqueId_;

    public MenuYaorozuInfo(MenuCharacterData characterData)
    {
        SetData(characterData);
        playerUniqueId_ = 0;
    }
    public MenuYaorozuInfo(MenuCharacterData characterData, ulong playerUniqueId)
    {
        SetData(characterData);
        playerUniqueId_ = playerUniqueId;
    }
    public MenuCharacterData CharacterData
    {
        get { return Data; }
    }
    public ulong PlayerUniqueId
    {
        get { return playerUniqueId_; }
    }
};
