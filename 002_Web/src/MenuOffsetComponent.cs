/*
 * Exposes an offset set in the Inspector as a read-only Vector3.
 */
using UnityEngine;

public class MenuOffsetComponent : MonoBehaviour
{
	[SerializeField] private Vector3 offset_;
	public Vector3 Offset { get { return offset_; } }
}
