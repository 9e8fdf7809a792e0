/*
 * Stores payloads received over RPC, each wrapped with its sender's player id and keyed by that
 * id. Push files a payload under its sender. GetContentDatas returns the payloads that
 * PopDatasImpl yields. The wait coroutine checks every frame whether each other player in the
 * controller has an entry. It stops when all have one, on disconnect, or on timeout, then waits
 * for the disconnect dialog and writes success into result.
 */
using System.Collections;
using System.Collections.Generic;
using UniRx;
using System.Linq;

public class BattleMultiDataWithId <Data> {
	public readonly int senderPlayerId_;
	public readonly Data data_;

	public BattleMultiDataWithId( int playerId, Data data ) {
		senderPlayerId_ = playerId;
		data_ = data;
	}
}

public class BattleMultiRpcDataQueue <T> : MultiRpcDataDictionary <int, BattleMultiDataWithId<T> >
{
    public T[] GetContentDatas( int num ) {
		return PopDatasImpl( num ).Select( i => i.data_ ).ToArray();
	} 

	public void Push( int senderPlayerId, T data ) {
		Push( senderPlayerId, new BattleMultiDataWithId<T>( senderPlayerId, data ) );
	}

	public IEnumerator WaitForRecieveOtherPlayersData( BattleMultiController controller, Ref<bool> result =null, System.Action<int> onChangeRemainMemberNum = null ) {
		// A timeout of -1 means wait with no time limit.
		yield return WaitForRecieveOtherPlayersData( controller, -1, result, onChangeRemainMemberNum );
	}

	public IEnumerator WaitForRecieveOtherPlayersData( BattleMultiController controller, float timeOut = -1, Ref<bool> result = null, System.Action<int> onChangeRemainMemberNum = null ) {
		// The remaining count starts at the number of other players and is disposed, along with
		// its subscription, when the coroutine ends.
		using( var remain = new ReactiveProperty<int>( controller.OtherPlayerIds.Count() ) )
		{
			if( onChangeRemainMemberNum != null ) {
				remain.DistinctUntilChanged().Subscribe( onChangeRemainMemberNum );
			}

			// With a negative timeout the loop condition never reads end.
			var end = UnityEngine.Time.realtimeSinceStartup + timeOut;
			while( ! controller.IsDisconnected && ( timeOut < 0 || UnityEngine.Time.realtimeSinceStartup < end ) ) {
				var count = controller.OtherPlayerIds.Count( x => ContainsKey( x ) );
				// Counts other players still missing, for example 3 others with 2 entries present
				// gives 1. It never goes below zero.
				remain.Value = UnityEngine.Mathf.Max( 0, controller.OtherPlayerIds.Count() - count );
                if( remain.Value <= 0 ) {
                	break;
            	}
            	yield return null;
			}
	
			// Runs however the loop ended, including on disconnect.
			yield return controller.WaitForDisconnectDialog();
			// Succeeds only if still connected and no player is missing, so a timeout gives false.
			RefEx.Set( result, (!controller.IsDisconnected && ! ( remain.Value > 0) ) );
		}
	}
}
