/*
 * A MonoBehaviour whose Start and Update are empty and do nothing.
 */
using UnityEngine;

public class TableView : MonoBehaviour {
	void Start () {
		
	}

	void Update () {
	    
	}
}
