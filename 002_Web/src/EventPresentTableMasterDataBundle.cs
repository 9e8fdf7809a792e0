/*
 * Checks event present table rows. The event ID must resolve through EventMasterData.Load, and
 * both item IDs through PresentItemMasterData.Load. The normal item check passes false where the
 * others pass true.
 */
using System;
using UnityEngine;


[Serializable]
public class EventPresentTableMasterDataBundle
	: MasterDataBundle<EventPresentTableMasterData>
{
	public EventPresentTableMasterDataBundle(){}

	protected override void VALID_CHECK_IMPL(
		int index,
		EventPresentTableMasterData element)
	{
		ASSERT_CHECK(EventMasterData.Load, element.eventId_,
			"EventId", true);

		ASSERT_CHECK(PresentItemMasterData.Load, element.normalItemId_,
			"NormalItemId", false);

		ASSERT_CHECK(PresentItemMasterData.Load, element.successItemId_,
			"SuccessItemId", true);
	}
}
