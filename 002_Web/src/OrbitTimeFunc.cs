/*
 * Identity time mapping that subclasses override to ease normalized time; Linear is one shared
 * instance.
 */
using System;

using UnityEngine;


[Serializable]
public class OrbitTimeFunc {


	public OrbitTimeFunc() {
	}



	public static readonly OrbitTimeFunc Linear	= new OrbitTimeFunc();



	public virtual float TimeFunc( float normalizedTime ) {
		return normalizedTime;
	}


}
