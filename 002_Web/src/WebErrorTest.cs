using UniRx;
using UniRx.Operators;
using UnityEngine;

/// <summary>
/// Web error test.
/// </summary>
public class WebErrorTest : MonoBehaviour {
}
