/*
 * A serialized asset holding the default map camera FOV, sprite tilt, Y position and zoom.
 * BattleMapImage reads it once, when an operator is found.
 */
using System;
using UnityEngine;

[Serializable]
public class BattleMapImageParameter : ScriptableObject {
	[SerializeField]
	private float fov_ = 54f;
	public float Fov { get { return this.fov_; } }
	[SerializeField]
	private float rotate_ = 50f;
	public float Rotate { get { return this.rotate_; } }
	[SerializeField]
	private float posY_ = 0.8865818f;
	public float PosY { get { return this.posY_; } }
	[SerializeField]
	private float zoom_ = 16f;
	public float Zoom { get { return this.zoom_; } }
}
