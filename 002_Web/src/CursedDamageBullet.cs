/*
 * Animates a cursed-damage bullet in three coroutine stages started by Play. First it moves along
 * its local y axis, rotated by degree, for a random distance. Next it accelerates toward the
 * attacker's abnormal effect holder. Then it scales its Fire child up while staying pinned to that
 * holder. At the end it stops both particle systems and activates the damage state's character
 * effect if one exists. Destroy stops the stored coroutine before removing the object.
 */
using System.Collections;
using UnityEngine;

public class CursedDamageBullet : MonoBehaviour
{
	IEnumerator coroutine_;

	const float EmissionTime = 0.6f;

	const float EmissionRangeMin = 1.4f;

	const float EmissionRangeMax = 2.0f;

	const float WaitTimeMin = 0.0f;

	const float WaitTimeMax = 0.3f;

	const float MoveTime = 0.6f;

	const float ScaleTime = 0.3f;

	const float EndScale = 1.2f;

	CachedComponentFinder<Transform> blink_ = new CachedComponentFinder<Transform>("Blink");

	CachedComponentFinder<Transform> fire_ = new CachedComponentFinder<Transform>("Fire");

    public int Order { get; set; }

	Transform Blink { get { return blink_.GetComponent(transform); } }

	/// <summary>
	/// Fire is looked up under the Blink child, not directly under this transform.
	/// </summary>
	Transform Fire { get { return fire_.GetComponent(Blink); } }

	void Start()
	{
	}

	public void Destroy()
	{
		StopCoroutine(coroutine_);
		Destroy(gameObject);
	}

	public void Play<T>(AbnormalState damage, BattleAvatar<T> attacker, float degree) where T : IBattleAvatarModel<T>
	{
		// Stored so that Destroy can stop this coroutine.
		coroutine_ = OnPlay<T>(damage, attacker, degree);
		StartCoroutine(coroutine_);
	}

	IEnumerator OnPlay<T>(AbnormalState damage, BattleAvatar<T> attacker, float degree) where T : IBattleAvatarModel<T>
	{
		transform.SetLocalPosZ(BattleModelSort.GetLocalZ(transform, BattleModelSort.Order.Bullet));
		ParticleSystem fireParticle = Fire.GetComponent<ParticleSystem>();
		transform.localEulerAngles = new Vector3(0, 0, degree);
		// Both draws use the battle's Random, so width and wait vary per bullet within the
		// constant ranges.
		float emissionWidth = SingletonBehaviour<Battle>.Instance.Random.Range(EmissionRangeMin, EmissionRangeMax);
		float waitTime = SingletonBehaviour<Battle>.Instance.Random.Range(WaitTimeMin, WaitTimeMax);
		var emissionInterp = new Interp(0.0f, Interp.Type.EaseOut);
		emissionInterp.AnimationSec = EmissionTime;
		emissionInterp.SetAnimValue(emissionWidth);
		float prevValue = emissionInterp.Value;
		float t = 0.0f;
		yield return new WaitWhile(() =>
		{
			t += Time.deltaTime;
			emissionInterp.Update();
			// Translating by the change since last frame makes the total offset follow the
			// interpolated value instead of compounding it.
			float value = emissionInterp.Value - prevValue;
			transform.Translate(0.0f, value, 0.0f);
			prevValue = emissionInterp.Value;
			// The outward stage ends early by waitTime: with a wait of 0.2 it stops after 0.4 s of
			// the 0.6 s ease, so the ease toward emissionWidth may be cut off.
			return t < EmissionTime - waitTime;
		});
		transform.localEulerAngles = Vector3.zero;

		t = 0.0f;
		Vector2 startPos = transform.position;
		yield return new WaitWhile(() =>
		{
			t += Time.deltaTime;
			float t_ = t / MoveTime;
			// The holder position is re-read every frame so the bullet follows it; the cubic curve
			// starts slow and speeds up, so at half of MoveTime it has covered 1/8 of the
			// distance.
			Vector2 vec = (Vector2)attacker.Model.AbnormalEffectHolder.transform.position - startPos;
			Vector2 pos = vec * (t_ * t_ * t_) + startPos;
			transform.SetPos2D(pos);
			return t < MoveTime;
		});
		AudioManager.PlaySe(Se.SFire1, 7);

		var scaleInterp = new Interp(1f, Interp.Type.EaseIn);
		scaleInterp.AnimationSec = ScaleTime;
		scaleInterp.SetAnimValue(EndScale);
		yield return new WaitWhile(() =>
		{
			// Keeps waiting while Update returns true, holding the bullet on the holder as the
			// Fire scale grows toward EndScale.
			bool animated = scaleInterp.Update();
			transform.SetPos2D(attacker.Model.AbnormalEffectHolder.transform.position);
			SetScale(new Vector2(scaleInterp.Value, scaleInterp.Value));
			return animated;
		});

		Blink.GetComponent<ParticleSystem>().Stop();
		fireParticle.Stop();
		if (damage.CharaEffect != null)
		{
			damage.CharaEffect.gameObject.SetActive(true);
		}
		yield return null;
	}

	private void SetScale(Vector2 scale)
	{
		Fire.SetLocalScale2D(scale);
	}
}
