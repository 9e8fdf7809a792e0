/*
 * Holds a command master and an animation clip on an object with an Animator, and exposes that
 * Animator on each read; Awake does nothing.
 */
using UnityEngine;

/// <summary>
/// アニメーションのイベント設定.
/// </summary>
[RequireComponent(typeof(Animator))]
public class AnimationEventSetter : MonoBehaviour
{
	public CommandMasterData command_;
	public AnimationClip targetClip_;

	public Animator Animator { get{ return GetComponent<Animator>(); } }

	void Awake()
	{

	}
}
