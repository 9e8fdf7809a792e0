/*
 * Holds one battle area's combo coefficients, strong element and starting abnormal state, loaded
 * as its own asset by integer id. Validation requires the starting abnormal id to resolve through
 * AbnormalStateMasterData.Load.
 */
using UnityEngine;
using SERIALIZABLE = UnityEngine.SerializeField; // NOTE ダンプ用


public class BattleAreaEffectMasterData : UniqueMasterData
{
	[MasterDataField()]
	public int id_;
		
	[MasterDataField()]
	public string name_;
	public override object ID
	{
		get { return id_; }
	}

    [MasterDataField()]
    public float comboSpCoef_;

    [MasterDataField()]
    public float comboSpecialCoef_;

    [MasterDataField()]
    public float comboFeverCoef_;

    [MasterDataField()]
    public Element strongElement_;

    [MasterDataField()]
    public int strongElementPercent_;
		
    public float StrongElementRate
    {
		// Converts the stored percent to a fraction, so 30 gives 0.3.
		get { return 0.01f * strongElementPercent_; }
	}

	[MasterDataField()] 	
	public string startAbnormalId_;

	public static BattleAreaEffectMasterData Load(int id)
	{
        // An invalid id returns null before any asset is loaded.
        if (IsValidId(id) == false) {
            return null;
        }
		return ResourceLoader.Load<BattleAreaEffectMasterData>
			(id, ResourceLoader.DataFolder.BattleAreaEffect);
	}


    protected override void VALID_CHECK_IMPL()
    {
        this.ASSERT_CHECK(AbnormalStateMasterData.Load, startAbnormalId_, "Abnormal", true);
    }
}
