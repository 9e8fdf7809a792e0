/*
 * Debug singleton that exposes a camera and canvas found under it and turns field world positions
 * into local UI positions. On Start it registers debug pages in a header. A per-frame flag stream
 * drives Time.timeScale and, while the flag is set, drains every alive enemy's HP. OnFinalize
 * resets the time scale to 1. LOG and OBSERVE are Conditional on TL_DEBUG.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

#pragma warning disable 162

public class BattleDebugStay : SingletonBehaviour<BattleDebugStay>
{
	CachedComponentFinder<Camera> cachedCamera_ = new CachedComponentFinder<Camera>(string.Empty);
	CachedComponentFinder<Canvas> cachedCanvas_ = new CachedComponentFinder<Canvas>(string.Empty);

	CommonDebugDisplayLog log_;

	#region QUERY
	public static Camera DebugCamera { get { return IsValid ? Instance.CachedCamera : null; } }
	public static Canvas DebugCanvas { get { return IsValid ? Instance.CachedCanvas : null; } }
	#endregion QUERY

	#region STATIC
	public static void SetField2LocalPoint(RectTransform rect, Vector3 world)
	{
		if (rect == null)
		{
			return;
		}

		// Projects the world point with the debug camera, then maps it into the parent's rect with
		// the same camera. The position stays unchanged when the mapping fails.
		Vector2 screen = RectTransformUtility.WorldToScreenPoint(BattleDebugStay.DebugCamera, world);
		Vector2 local;
		var ret = RectTransformUtility.ScreenPointToLocalPointInRectangle(rect.parent.GetComponent<RectTransform>(), screen, BattleDebugStay.DebugCamera, out local);

		if (ret)
		{
			rect.localPosition = local;
		}
	}

	public static void SetField2LocalPointOnNextFrame(RectTransform rect, Vector3 world)
	{
		if (IsValid)
		{
			// Defers the conversion by one frame through OnNextFrame. Nothing is scheduled when no
			// instance exists.
			Instance.StartCoroutine(Instance.OnNextFrame(() =>
			{
				BattleDebugStay.SetField2LocalPoint(rect, world);
			}));
		}
	}
	#endregion STATIC

	void Start()
	{
		var transform =
			this.UpdateAsObservable()
			.Select(_ =>
			{
				bool ret = false;

				return ret;
			});

		// DistinctUntilChanged passes only changes of the flag, so the time scale is written once
		// per switch: 5 when fast, 1 otherwise.
		transform
			.DistinctUntilChanged()
			.Subscribe(isFast =>
			{
				Time.timeScale = isFast ? 5 : 1;
			});

		// While the flag is true and a ruler exists, every frame hits all alive enemies. The
		// completion handler restores the time scale to 1.
		transform
			.Where(isFast => isFast == true && Battle.GetRuler() != null)
			.Subscribe(
				DestroyEnemy,
				() =>
				{
					Time.timeScale = 1;
				}
			);

		// Passing true lets GetComponentInChildren find an inactive header too. The "マルチ" entry
		// groups two page types under one tab.
		var header = GetComponentInChildren<DebugHeader>(true);
		header.AddContent<DebugGraceMatchView>(null);
		header.AddContent<CommonDebugWebError>(null);
		log_ = header.AddContent<CommonDebugDisplayLog>("ログ");
		Type[] multiTypes = new Type[]{
			typeof(CommonDebugMultiHost),
			typeof(BattleDebugMulti),
		};
		header.AddContents("マルチ", multiTypes);
	}

	protected override void OnFinalize()
	{
		base.OnFinalize();

		// Restores normal speed so that a fast time scale does not outlast this object.
		Time.timeScale = 1;
	}

	void DestroyEnemy(bool destroy)
	{
		if (destroy == false)
		{
			return;
		}

		foreach (var m in Battle.GetRuler().Members.GetIAliveEnemies(BattleInfo.Team.Ally))
		{
			// Each hit has a null source, uses the enemy's basic command, and carries the enemy's
			// own MaxHp as damage.
			m.SubHp(new BattleHitInfo<BattleAvatarModel>(null, m, m.Data.BasicCommand, Vector3.zero, m.MaxHp));
		}
	}

	IEnumerator OnNextFrame(Action action)
	{
		yield return null;

		if (action != null)
		{
			action();
		}
	}

	private Camera CachedCamera { get { return cachedCamera_.GetComponentInChildren(transform); } }
	private Canvas CachedCanvas { get { return cachedCanvas_.GetComponentInChildren(transform); } }

	[System.Diagnostics.Conditional("TL_DEBUG")]
	public static void LOG<T>(string key, T text)
	{
		if (IsValid == false)
		{
			return;
		}
	}

	[System.Diagnostics.Conditional("TL_DEBUG")]
	public static void OBSERVE<T>(string key, Func<T> getter)
	{
		if (IsValid == false)
		{
			return;
		}
	}
}
