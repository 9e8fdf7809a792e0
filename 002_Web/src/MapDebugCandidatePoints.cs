/*
 * A map debug component, derived from MapFieldSynchronizer, whose candidate list yields an empty
 * sequence and whose two public methods have empty bodies. Calls to those methods are compiled in
 * only when TL_DEBUG is defined.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class MapDebugCandidatePoints : MapFieldSynchronizer
{

	public IEnumerable<Pair<SpriteRenderer, DynamicCandidateSearch.Node>> AllCandidates{
		get{
			yield break;
		}
	} 

	[Conditional("TL_DEBUG")]
	public void SetOppositPosition(DynamicCandidateSearch searcher, MapDynamicCandidateSearchOption option)
	{}

	[Conditional("TL_DEBUG")]
	public void Reload()
	{}

}
