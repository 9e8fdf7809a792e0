/// <summary>
/// Holds a chat member's display name and the master data loaded by id at construction. The three
/// image getters request the character icon, frame and plate from the image manager with the Sync
/// load type: the frame by element and rarity, the plate by rarity alone. They return holder data
/// whose IsSetImage flag the balloon coroutine waits on.
/// </summary>
public class MultiChatMemberParam
{
    private readonly string name_;
    private readonly YaorozuMasterData masterData_;

    public MultiChatMemberParam(int masterId, string playerName)
    {
        masterData_ = ResourceLoader.Load<YaorozuMasterData>(masterId, ResourceLoader.DataFolder.Yaorozu);
        name_ = playerName;
    }

    public string Name
    {
        get { return name_; }
    }

    public YaorozuMasterData MasterData
    {
        get { return masterData_; }
    }

    public MenuImageHolderData GetCharacterImage()
    {
        return Singleton<MenuImageManager>.Instance.GetIconChara(masterData_.character_.id_, MenuImageLoadType.Sync);
    }

    public MenuImageHolderData GetFrameImage()
    {
        return Singleton<MenuImageManager>.Instance.GetIconCharaFrame(masterData_.character_.element_, masterData_.character_.rarity_, MenuImageLoadType.Sync);
    }

    public MenuImageHolderData GetPlateImage()
    {
        return Singleton<MenuImageManager>.Instance.GetIconCharaPlate(masterData_.character_.rarity_, MenuImageLoadType.Sync);
    }
}
