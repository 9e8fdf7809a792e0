/*
 * Coroutine yield instructions that stop waiting once a condition is met or a time limit passes,
 * whichever comes first. The limit is measured in scaled Time.time. Unity polls keepWaiting each
 * frame, so the predicate is called every frame while waiting.
 */
using UnityEngine;
using System;

public class WaitUntilWithTimeLimit : CustomYieldInstruction
{
    public float endTime_;
    System.Func<bool> waitUntil_;

    public WaitUntilWithTimeLimit(System.Func<bool> waitUntil, float timelimit)
    {
        // The deadline is fixed at construction: created at Time.time 10 with a limit of 2,
        // waiting ends by time 12 even if the condition never changes.
        endTime_ = Time.time + timelimit;
        waitUntil_ = waitUntil;
    }

    //  trueならwait
    public override bool keepWaiting
    {
        get { return !waitUntil_() && Time.time < endTime_; }
    }
}

public class WaitWhileWithTimeLimit : CustomYieldInstruction
{
    public float endTime_;
    System.Func<bool> waitWhile_;
    public WaitWhileWithTimeLimit(System.Func<bool> waitWhile, float timelimit)
    {
        endTime_ = Time.time + timelimit;
        waitWhile_ = waitWhile;
    }

    //  trueならwait

    public override bool keepWaiting
    {
        get { return waitWhile_() && Time.time < endTime_; }
    }
}
