/*
 * Holds yaorozu dialogue lines keyed by yaorozu, likability type and reaction type. Validation
 * checks each row's yaorozu and then the coverage of the whole table.
 */
using System;
using System.Linq;

[Serializable]
public class YaorozuMessageTableMasterData
{
	[MasterDataField]
	public int yaorozuId_;

	[MasterDataField]
	public LikabilityType likabilityType_;

	[MasterDataField]
	public CommunicationReactionType reactionType_;

	[MasterDataField]
	public string message_;
}

[Serializable]
public class YaorozuMessageTableMasterDataBundle : MasterDataBundle<YaorozuMessageTableMasterData>
{
	protected override void VALID_CHECK_IMPL(int index, YaorozuMessageTableMasterData element)
	{
		ASSERT_CHECK(YaorozuMasterData.Load, element.yaorozuId_, "index({0}) Yaorozu".Formats(index), false);
	}

	/// <summary>
	/// For each distinct yaorozu id, every pairing of likability type and reaction type needs at
	/// least one message. For example, two likability types and three reaction types require six
	/// combinations per yaorozu. Duplicate lines are allowed.
	/// </summary>
	protected override void VALID_CHECK_IMPL_FOR_ALL()
	{
		var yaorozuIds = values_.Select(v => v.yaorozuId_).Distinct();
		foreach (int yaorozuId in yaorozuIds) {
			var yaorozuMsgs = values_.Where(v => v.yaorozuId_ == yaorozuId);
			foreach (LikabilityType likabilityType in EnumEx.GetValues<LikabilityType>()) {
				foreach (CommunicationReactionType reactionType in EnumEx.GetValues<CommunicationReactionType>()) {
					ASSERT_CHECK_IS_TRUE(yaorozuMsgs.Any(m => m.likabilityType_ == likabilityType && m.reactionType_ == reactionType), "yaorozuId : {0}, likabilityType : {1}, reactionType : {2}".Formats(yaorozuId, likabilityType, reactionType), "Invalid Message Pattern");
				}
			}
		}
	}
}
