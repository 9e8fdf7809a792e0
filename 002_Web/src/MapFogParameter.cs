/*
 * Holds fog settings. MapFogOption carries per-map fog and event-fog densities. The
 * MapFogParameter asset supplies prefabs, grid size, update timing, radar scaling and the
 * two-phase path a fog follows toward a target. Calculate first circles the fog around a centre
 * and then sends it straight to the target, pairing each position with a scale read from two
 * curves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapFogOption
{
    public readonly int fogDensity_;
    public readonly int eventFogDensity_;
    public readonly string eventFogPrefabName_;
    public readonly int[] densities_ = new int[FogProperty.MaxFogLv()];
    public MapFogOption(int density,int densityEvent,string eventFogPrefabName)
    {
        // Both densities are percentages kept within 0 to 100.
        fogDensity_ = Mathf.Clamp(density, 0, 100);
        eventFogDensity_ = Mathf.Clamp(densityEvent, 0, 100);
        // The Level1 slot is set to 100, and every other slot stays 0.
        densities_[FogProperty.GetFogLevelZeroOrigin(FogType.Level1)] = 100;
        eventFogPrefabName_ = eventFogPrefabName;

        // Without an event prefab name, the event density is forced to 0 whatever densityEvent
        // was.
        if(string.IsNullOrEmpty(eventFogPrefabName_))
        {
            eventFogDensity_ = 0;
        }
    }
}

/// <summary>
/// フォグのパラメータ
/// </summary>
[Serializable]
public class MapFogParameter : ScriptableObject
{
    public MapFogParameter()
    {

    }


    [SerializeField]
    Animator[] fogPrefabs_;
    public Animator[] FogPrefabs { get { return fogPrefabs_; } }
    [SerializeField]
    float totalMoveTime_;

    [SerializeField]
    float turningNormalizedTime_;

    [SerializeField]
    AnimationCurve scaleCurveX_;
    [SerializeField]
    AnimationCurve scaleCurveY_;

    [SerializeField]
    int gridSizeMeter_ = 25;

    [SerializeField]
    int instantiatableNumInFrame_ = 10;
    public int InstantiatableNumInFrame { get { return instantiatableNumInFrame_; } }

    [SerializeField]
    float updateInterval_ = 0.3f;

    public int GetGridNum(int mapSizeMeter)
    {
        // Gives cells per side: a 1000 m map at the default 25 m per cell gives 40.
        return Mathf.RoundToInt(1.0f * mapSizeMeter / gridSizeMeter_);
    }

    /// <summary>
    /// Floored at 0.01 so that a zero or negative setting cannot yield a zero interval.
    /// </summary>
    public float UpdateInterval { get{ return Mathf.Max(0.01f,updateInterval_); } }

    //レーダーの範囲を伸縮させる割合
    [SerializeField]
    float raderRadiusCoef_ = 1.0f;
    public float RaderRadiusCoef { get { return raderRadiusCoef_; } }

    [SerializeField]
    FogRotOrbit rotOrbit_ = new FogRotOrbit();

    [SerializeField]
    OrbitAnimationCurveTimeFunc rotTimeFunc_ = new OrbitAnimationCurveTimeFunc();

    /// <summary>
    /// This field is not serialized, so the second phase always uses the direct orbit.
    /// </summary>
    Orbit2D directOrbit_ = Orbit2D.Direct;

    [SerializeField]
    OrbitAnimationCurveTimeFunc directTimeFunc_ = new OrbitAnimationCurveTimeFunc();

    Vector2 EvaluateScale(float p)
    {
        return new Vector2(scaleCurveX_.Evaluate(p),scaleCurveY_.Evaluate(p));
    }


    //開始位置からターゲットに向かう軌道を出す
    public IEnumerable<Pair<Vector2, Vector2>> Calculate(Vector2 start, Transform rotCenter, Transform target)
    {
        var edge = new OrbitEdgeTransformTargetBase(start, rotCenter);
        // As an iterator, this body runs on the first MoveNext, so timing starts when enumeration
        // starts, not when Calculate is called.
        float startTime = Time.time;
        // With totalMoveTime_ 2 and turningNormalizedTime_ 0.25, the circling phase gets 0.5
        // seconds and the direct phase gets 1.5.
        foreach(var next in rotOrbit_.Calc(
            edge,
            rotTimeFunc_,
            totalMoveTime_ * turningNormalizedTime_))
        {
            // p is the elapsed time over the whole move, so the scale curves run continuously
            // across both phases.
            float p = (Time.time - startTime) / totalMoveTime_;
            yield return new Pair<Vector2, Vector2>(next, EvaluateScale(p));
        }

        // The second leg starts from wherever rotCenter is when the first leg finishes.
        edge = new OrbitEdgeTransformTargetBase(rotCenter.GetPos2D(), target);
        foreach(var next in directOrbit_.Calc(
            edge,
            directTimeFunc_,
            totalMoveTime_ * (1.0f - turningNormalizedTime_)))
        {
            float p = (Time.time - startTime) / totalMoveTime_;
            yield return new Pair<Vector2, Vector2>(next, EvaluateScale(p));
        }
    }

    public static Animator[] LoadEventFogs(string prefabName)
    {
        if(string.IsNullOrEmpty(prefabName))
        {
            // No prefab name means no event fogs, returned as null rather than as an empty array.
            return null;
        }

        var result = new Animator[FogProperty.MaxFogLv()];
        foreach(int i in Enumerable.Range(0,result.Length))
        {
            // Loads one prefab per fog level, numbered from 1: prefabName X gives UiMapFogX1,
            // UiMapFogX2, and so on.
            string resouceName = string.Format("UiMapFog{0}{1}",prefabName,(i + 1));
            result[i] = ResourceLoader.Load<Animator>(resouceName, ResourceLoader.DataFolder.EventFogPrefab);
        }

        return result;
    }
}
