/*
 * Holds one multiplayer member. The constructor stores the ids and name in an immutable Info and
 * loads the member's master data by id right away, while the three sprites stay null until the
 * LoadIcon coroutine has run. LoadIcon asks the image manager for the character's icon, frame and
 * plate, waits until all three are set, and only then stores them, so callers must let it finish
 * before reading Icon, Frame or Plate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


//! マルチプレイ用のメンバーデータ
public class MenuMultiPlayMemberData
{
  public class Info
  {
    public readonly int masterId_;
    public readonly int monobitId_;
    public readonly string playerName_;

    public Info(int masterId, int monobitId, string playerName)
    {
      masterId_    = masterId;
      monobitId_   = monobitId;
      playerName_  = playerName;
    }
  }
  private readonly YaorozuMasterData masterData_;
  private Sprite icon_;
  private Sprite frame_;
  private Sprite plate_;
  private Info info_;

  public MenuMultiPlayMemberData(int masterId, int monobitId, string playerName)
  {
    info_ = new Info(masterId, monobitId, playerName);

    masterData_ = ResourceLoader.Load<YaorozuMasterData>(masterId, ResourceLoader.DataFolder.Yaorozu);

    icon_ = null;
    frame_ = null;
    plate_ = null;
  }

  public YaorozuMasterData MasterData { get { return masterData_; } }
  public Sprite Icon { get { return icon_; } }
  public Sprite Frame { get { return frame_; } }
  public Sprite Plate { get { return plate_; } }
  public int    MasterId { get { return info_.masterId_; } }
  public int    MonobitId { get { return info_.monobitId_; } }
  public string PlayerName { get { return info_.playerName_; } }

  public IEnumerator LoadIcon()
  {
    // アイコン
    CharacterMasterData charaData = masterData_.character_;
    // The icon is keyed by character id, the frame by element and rarity, and the plate by rarity
    // alone.
    MenuImageHolderData icon = Singleton<MenuImageManager>.Instance.GetIconChara(charaData.id_, MenuImageLoadType.Sync);
    MenuImageHolderData frame = Singleton<MenuImageManager>.Instance.GetIconCharaFrame(charaData.element_, charaData.rarity_, MenuImageLoadType.Sync);
    MenuImageHolderData plate = Singleton<MenuImageManager>.Instance.GetIconCharaPlate(charaData.rarity_, MenuImageLoadType.Sync);

    // When all three images are already set, the wait is skipped and the coroutine finishes in the
    // same frame.
    if (!icon.IsSetImage || !frame.IsSetImage || !plate.IsSetImage)
    {
      yield return new WaitUntil(() => icon.IsSetImage && frame.IsSetImage && plate.IsSetImage);
    }
    icon_ = icon.Image;
    frame_ = frame.Image;
    plate_ = plate.Image;
  }
}
