/*
 * Keeps a character's EquipmentStatus slots and the menu-side equipData_ array in step, and moves
 * pieces between slots and between characters. SetYaorozuData rebuilds every slot through
 * SetEquipmentData. That method first swaps if the piece already sits in another slot, then clears
 * the owner id on the piece being replaced. It takes the new piece from any character that holds
 * it, stamps this character's id on it, recalculates extended status and sets IsDataUpdate.
 */
using System.Linq;

/// <summary>
/// 前衛キャラ装備管理
/// </summary>
public class MenuYaorozuEquipment
{
	/// <summary>前衛キャラデータ</summary>
	private YaorozuData yaorozuData_;
	/// <summary>メニュー上の装備データ配列</summary>
	private MenuEquipmentData[] equipData_;
	/// <summary>データ更新中</summary>
	public bool IsDataUpdate { get; set; }

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MenuYaorozuEquipment()
	{
		yaorozuData_ = null;
		// One entry per equipment slot. Every index passed to SetEquipmentData must be below
		// MaxEquipmentCount.
		equipData_ = new MenuEquipmentData[EquipmentData.MaxEquipmentCount];
	}
	
	/// <summary>
	/// 前衛キャラデータ取得
	/// </summary>
	public YaorozuData YaorozuData
	{
		get { return yaorozuData_; }
	}
	
	/// <summary>
	/// メニュー上の装備データ配列取得
	/// </summary>
	public MenuEquipmentData[] EquipData
	{
		get { return equipData_; }
	}
	
	/// <summary>
	/// 前衛キャラデータ設定
	/// </summary>
	public void SetYaorozuData(YaorozuData yaorozuData, bool isIllegalCheck)
	{
		UserData user = Singleton<LoadUserData>.Instance.Data;

		yaorozuData_ = yaorozuData;
		for (int i = 0; i < EquipmentData.MaxEquipmentCount; ++i)
		{
			MenuEquipmentData menuEquipData = null;
			if (yaorozuData.EquipmentStatus[i] != null)
			{
				if (isIllegalCheck)
                {
					// Finds the owned piece with the same unique id. Slots whose piece is not
					// owned, or whose MasterId is not positive, become empty.
					menuEquipData = user.EquipmentList.Values.FirstOrDefault(data =>
						(yaorozuData.EquipmentStatus[i].MasterId > 0)
						&& (data.Data.UniqueId == yaorozuData.EquipmentStatus[i].UniqueId));
				}
                else
                {
					if (yaorozuData.EquipmentStatus[i].MasterId > 0)
					{
					    // Without the check, a slot with a positive MasterId is wrapped directly
					    // from the character's status.
					    menuEquipData = new MenuEquipmentData(yaorozuData.EquipmentStatus[i]);
					}
				}
			}
			// Empty or unmatched slots still go through SetEquipmentData with null, which clears
			// them.
			SetEquipmentData(i, menuEquipData);
		}
	}
	
	/// <summary>
	/// 装備データ設定
	/// </summary>
    public void SetEquipmentData(int index, MenuEquipmentData data)
    {
		// Runs first so that a piece already in another slot trades places instead of appearing
		// twice.
		SwapEquipmentData(index, data);

		EquipmentData[] yaorozuEquipmentStatus = yaorozuData_.EquipmentStatus;

		equipData_[index] = data;

		// 引数のインデックスに既に存在してる装備の外し処理
		if (yaorozuEquipmentStatus[index] != null && UniqueMasterData.IsValidId(yaorozuEquipmentStatus[index].MasterId))
		{
			// The piece leaving this slot loses its owner id.
			yaorozuEquipmentStatus[index].SetUserYaorozuMasterId(0);
		}

		yaorozuEquipmentStatus[index] = null;
		
		// 装備の付け替え処理
		if (data != null)
		{
			// The incoming piece is removed from whichever character is recorded as its owner.
			RemoveUserEquipmentData(data.Data);
			yaorozuEquipmentStatus[index] = data.Data;
		}

		// 引数のインデックスに新しく装備した装備へ前衛のIDを付与
		if (yaorozuEquipmentStatus[index] != null && UniqueMasterData.IsValidId(yaorozuEquipmentStatus[index].MasterId))
		{
			// The piece now in the slot records this character's MasterId as its owner.
			yaorozuEquipmentStatus[index].SetUserYaorozuMasterId(yaorozuData_.MasterId);
		}
		
		// Extended status is recalculated after every slot change.
		yaorozuData_.BindExtendStatus();

		IsDataUpdate = true;
	}
	
	/// <summary>
	/// 装備データ交換
	/// </summary>
    private void SwapEquipmentData(int index, MenuEquipmentData data)
    {
   		if (data == null) return;
		if (data.Data == null) return;

		// 入れ替え先がすでに装備されていた場合、入れ替え
		int existsIndex = equipData_.FindIndex(equipData =>
		{
			if (equipData == null) return false;
			if (equipData.Data == null) return false;
			return equipData.Data.UniqueId == data.Data.UniqueId;
		});
		// For example, if the piece is in slot 2 and is assigned to slot 0, slot 0's old entry
		// moves to slot 2. The whole status array is then rebuilt from equipData_.
		if (existsIndex >= 0 && existsIndex != index)
		{
			MenuEquipmentData oldData = equipData_[index];
			equipData_[index] = equipData_[existsIndex];
			equipData_[existsIndex] = oldData;

			EquipmentData[] yaorozuEquipmentStatus = yaorozuData_.EquipmentStatus;
			for (int i = 0; i < EquipmentData.MaxEquipmentCount; ++i)
			{
				yaorozuEquipmentStatus[i] = null;
				if (equipData_[i] == null) continue;
				yaorozuEquipmentStatus[i] = equipData_[i].Data;
			}
		}
    }
	
	/// <summary>
	/// 装備データ削除
	/// </summary>
	private void RemoveUserEquipmentData(EquipmentData data)
    {
		if (data == null) return;
		// Pieces without a valid owner id have nothing to detach.
		if (UniqueMasterData.IsValidId(data.UserMasterId) == false) return;

        var user = LoadUserData.User;
		MenuCharacterData menuCharacterData = user.YaorozuList.GetItemOrDefault(data.UserMasterId);

		if (menuCharacterData != null)
		{
			int index = menuCharacterData.Data.EquipmentStatus.FindIndex(equipData =>
			{
				if (equipData == null) return false;
				return equipData.UniqueId == data.UniqueId;
			});

			// The owner's slot is emptied and the piece's owner id cleared.
			menuCharacterData.Data.EquipmentStatus[index] = null;
			data.SetUserYaorozuMasterId(0);
		}
	}
}
