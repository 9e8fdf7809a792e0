/*
 * Pools instances of a component prefab: Spawn reuses an idle instance from the set, reparents it
 * and reactivates it, or instantiates a new one; Recall deactivates an instance and stores it.
 * Idleness is judged by the active flag of the instance's first child, so each prefab needs at
 * least one child, and the root object stays active while pooled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


// コンポーネント専用のストレージ
public class PrefabStorage<T> where T : Component {


	// 元となるHandleオブジェクト
	private T					prefab_		= null;

	// 待機しているオブジェクト
	private HashSet<T>			storage_	= new HashSet<T>();



	public PrefabStorage( T prefab ) {
		prefab_ = prefab;
	}


	public int Count {
		get { return storage_.Count; }
	}

	public bool Empty {
		get { return storage_.IsNullOrEmpty(); }
	}
	

	public T Spawn( Transform parent ) {
		T spwned = null;

		foreach( var obj in storage_ ) {
			
			// 子のゲームオブジェクトを使う
			Transform trfm = obj.transform.GetChild(0);

			// アクティブになってたらいけません
			if ( trfm.gameObject.activeSelf ) {
				continue;
			}

			spwned = obj;
			spwned.transform.SetParent( parent, false );

			trfm.gameObject.SetActive( true );

			break;
		}

		// スポーンできんかったら新規で作る
		if ( spwned != null ) {
			// Removal happens after the loop because the set must not change while it is being
			// enumerated.
			storage_.Remove( spwned );
		} else {
			spwned = UnityEngine.Object.Instantiate( prefab_, parent, false );
		}

		return spwned;
	}


	public void Recall( ref T obj ) {

		if ( obj == null ) {
			return;
		}

		T tmp = obj;

		tmp.transform.GetChild(0).gameObject.SetActive( false );

		storage_.Add( tmp );

		obj = null;
	}


}
