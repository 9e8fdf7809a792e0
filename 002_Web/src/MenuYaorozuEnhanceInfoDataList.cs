/*
 * Holds the changes for one enhancement step, together with its master row, the player's material
 * entry for that row's first material, and an obtained flag. Add appends changes, SetInfo fills in
 * the master row and the material, and IsGet stays publicly settable so it can be refreshed after
 * a rank-up.
 */
using System.Collections.Generic;

public class MenuYaorozuEnhanceInfoDataList
{
	public MenuYaorozuEnhanceInfoDataList()
	{
		this.DataList = new List<IMenuYaorozuEnhanceInfoData>();
		this.MasterData = null;
		this.MaterialData = null;
		this.IsGet = false;
	}

	public List<IMenuYaorozuEnhanceInfoData> DataList
	{
		get; private set;
	}

	public EnhanceTableMasterData MasterData
	{
		get; private set;
	}

	public bool IsGet
	{
		get; set;
	}

	public MenuMaterialData MaterialData
	{
		get; private set;
	}

	public void Add( IMenuYaorozuEnhanceInfoData info )
	{
		DataList.Add( info );
	}

	public void SetInfo( EnhanceTableMasterData masterData, bool isGet )
	{
		this.MasterData = masterData;
		// The material is looked up once, when SetInfo runs, using the row's materialId1_.
		this.MaterialData = LoadUserData.User.MaterialList.GetItemOrDefault( this.MasterData.materialId1_ );
		this.IsGet = isGet;
	}
}
