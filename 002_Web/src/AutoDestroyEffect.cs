/*
 * Works out how long an effect object's Animator or ParticleSystem takes to play and destroys the
 * object after a wait. The instance overload searches its own hierarchy for the first Animator and
 * the first ParticleSystem. The static overloads time each one separately and return the larger
 * value, never below zero. WaitAndDestroy runs as a coroutine: it waits the given seconds, calls
 * the optional callback, then destroys the GameObject.
 */
using System.Collections;
using UnityEngine;

public class AutoDestroyEffect : MonoBehaviour
{
	/// <summary>
	/// 指定秒数以降にGameObject自身を削除するコルーチン
	/// </summary>
	public IEnumerator WaitAndDestroy(float time, System.Action onFinished = null)
	{
		// 指定時間待つ
		yield return new WaitForSeconds(time);
		// 終了通知（必要なら）
		if (onFinished != null) {
			// The callback runs before Destroy is called, so it still sees the object intact.
			onFinished();
		}
		// GameObject自身を破棄
		Destroy(this.gameObject);
	}

	/// <summary>
	/// ゲームオブジェクトならアニメ／パーティクルの終了までの秒数
	/// ループならループ一回分（ループできなければ終了に掛かる時間）
	/// </summary>
	public float GetAnimatorOrParticleTime(bool isLoop)
	{
		return GetAnimatorOrParticleTime(transform, isLoop);
	}
	/// <summary>
	/// ゲームオブジェクトならアニメ／パーティクルの終了までの秒数
	/// ループならループ一回分（ループできなければ終了に掛かる時間）
	/// </summary>
	public static float GetAnimatorOrParticleTime(Transform root, bool isLoop)
	{
		return GetAnimatorOrParticleTime(root.GetComponentInChildren<Animator>(), root.GetComponentInChildren<ParticleSystem>(), isLoop);
	}
	/// <summary>
	/// アニメ／パーティクルの終了までの秒数を返す
	/// ループならループ一回分（ループできなければ終了に掛かる時間）
	/// </summary>
	public static float GetAnimatorOrParticleTime(Animator animator, ParticleSystem particle, bool isLoop)
	{
		float animatorTime = GetAnimatorTime(animator, isLoop);
		float particleTime = GetParticleTime(particle, isLoop);
		// Takes the longer of the two times and clamps negatives to 0. For example, animator 1.5
		// and particle 2.0 give 2.0.
		return Mathf.Max(0f, Mathf.Max(animatorTime, particleTime));
	}
	/// <summary>
	/// Animatorの終了までの秒数を返す
	/// ループならループ一回分（ループできなければ終了に掛かる時間）
	/// </summary>
	public static float GetAnimatorTime(Animator animator, bool isLoop)
	{
		if (animator == null) {
			return 0f;
		}
		// アニメ設定がループかどうかで分岐する
		// ループでかつループ時間が定義されていないならば0.0
		// ループでなくかつアニメ時間が定義されていないならば0.0
		RuntimeAnimatorController controller = animator.runtimeAnimatorController;
		if (controller == null) {
			return 0f;
		}
		if (controller.animationClips.Length == 0) {
			return 0f;
		}
		float time = 0f;
		// Only the current state of layer 0 and the first clip are read. If the state's loop flag
		// differs from isLoop, the result stays 0.
		if (animator.GetCurrentAnimatorStateInfo(0).loop == isLoop) {
			if (isLoop) {
				// For a state length of 3 and a clip length of 2, this gives 1.
				time = animator.GetCurrentAnimatorStateInfo(0).length % controller.animationClips[0].length;
			} else {
				time = controller.animationClips[0].length;
			}
			// An animator speed of 2 turns 2 seconds into 1.
			time /= animator.speed; // speed補正
		}
		return time;
	}
	/// <summary>
	/// Particleの終了までの秒数を返す
	/// ループならループ一回分（ループできなければ終了に掛かる時間）
	/// </summary>
	public static float GetParticleTime(ParticleSystem particle, bool isLoop)
	{
		float time = 0f;
		if (particle != null) {
			// Particle設定がループかどうかで分岐する
			if (particle.main.loop == isLoop) {
				if (isLoop) {
					// The rest of the current cycle plus the lifetime of the last particles. With
					// duration 5, lifetime 2 and elapsed time 3, this gives 4. Only the constant
					// part of startLifetime is read.
					time = particle.main.duration + particle.main.startLifetime.constant - particle.time;
				} else {
					// Elapsed time is not subtracted here: duration 5, delay 1 and lifetime 2 give
					// 8.
					time = particle.main.duration + particle.main.startDelay.constant + particle.main.startLifetime.constant;
				}
				// A simulationSpeed of 2 halves the result.
				time /= particle.main.simulationSpeed; // speed補正
			}
		}
		return time;
	}
}
