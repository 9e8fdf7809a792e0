using System;

using UnityEngine;


/// <summary>
/// An orbit whose shape needs nothing chosen per run; as it is, the straight path.
/// </summary>
[Serializable]
public class Orbit2DNoOption : Orbit2D {


	public Orbit2DNoOption() {
	}


}
