/*
 * Counts tap guard requests and shows the guard while the count is above zero. Every change calls
 * CheckTapGuard, which pushes the guard to TapguardManager or pops it. Requests come in three
 * ways: matched AddRequest/SubRequest calls, a GuardRequest disposed at the end of a using block,
 * or UntouchableCoroutine.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;



public abstract class TapguardBehaviour : MonoBehaviour {

    [SerializeField, Readonly] private int tapguardRequest_;

    public int TapguardRequest {
        get { return tapguardRequest_; }
        private set { tapguardRequest_ = value; }
    }

    public abstract bool Visible { get; set; }



    /// <summary>
    /// Starts with no requests and the guard hidden.
    /// </summary>
    protected virtual void Awake()
    {
        TapguardRequest = 0;
        Visible = false;
    }

    public void UntouchableCoroutine(IEnumerator coroutine, Action onError = null, Action onComplete = null)
    {
        // The request is added before the coroutine runs and removed after the onError or
        // onComplete callback; a coroutine that never ends keeps the guard up.
        AddRequest();
        Observable.FromCoroutine(() => coroutine)
            .Subscribe(_ => { },
                e =>
                {
                    if ( onError != null )
                    {
                        onError();
                    }
                    SubRequest();
                },
                () =>
                {
                    if ( onComplete != null )
                    {
                        onComplete();
                    }
                    SubRequest();
                });
    }

    public void AddRequest()
    {
        TapguardRequest++;
        CheckTapGuard();
    }

    public void SubRequest()
    {
        // The count never goes below zero, but an extra SubRequest still calls CheckTapGuard and
        // pops the guard.
        if ( TapguardRequest > 0 )
        {
            TapguardRequest--;
        }
        CheckTapGuard();
    }

    public void ClearRequest()
    {
        TapguardRequest = 0;
        CheckTapGuard();
    }

    public GuardRequest Request()
    {
        return new GuardRequest(this);
    }

    protected virtual void CheckTapGuard()
    {
        if ( TapguardRequest > 0 )
        {
            // Each AddRequest pushes again, which moves this guard to the top of the manager's
            // list.
            TapguardManager.Push(this);
        }
        else
        {
            TapguardManager.Pop(this);
        }
    }

    public class GuardRequest : IDisposable
    {
        private TapguardBehaviour guard_;

        public GuardRequest( TapguardBehaviour guard )
        {
            guard_ = guard;
            guard_.AddRequest();
        }

        /// <summary>
        /// Each Dispose call removes one request, so disposing twice removes two.
        /// </summary>
        public void Dispose()
        {
            guard_.SubRequest();
        }
    }
}
