namespace Web
{
	using System;

	/// <summary>
	/// よろず.
	/// </summary>
	[Serializable]
	public class Yaorozu
	{
		public int id; // よろずマスターID
		public int level; // レベル
		public int stock; // 所持数
		public int material_enhance_rank; // 素材強化ランク
		public int equipment_1_master_id; // 装備１マスターID
		public int equipment_2_master_id; // 装備２マスターID
	}
}
