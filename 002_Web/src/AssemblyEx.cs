/*
 * Lists every type in T's own assembly that derives from T, directly or indirectly, excluding T
 * itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;


public static class AssemblyEx {


	public static IEnumerable<Type> GetSubclassOf<T>() {
		return Assembly.GetAssembly( typeof(T) ).GetTypes().Where( t => t.IsSubclassOf( typeof(T) ) );
	}


}
