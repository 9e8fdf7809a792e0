/*
 * Lets a sibling InputField drive Time.timeScale: each edit that parses as a float sets the scale,
 * and text that does not parse leaves the scale unchanged.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class DebugTimeManager : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
		var _input = GetComponent<InputField>();
		_input.OnValueChangedAsObservable()
		      .Subscribe( scale =>	
		                  {
			                  var scaleNum	= 0f;
		                    if( float.TryParse( scale, out scaleNum ) )
		                    {
			                    // Only the upper bound is clamped, so typing 250 gives 99.
			                    Time.timeScale = Mathf.Min( 99, scaleNum );
		                    }
		                  } );
	}

}
