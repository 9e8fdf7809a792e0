/*
 * Base class that keeps at most one coroutine stream running. RunStream disposes any previous
 * stream before subscribing, and completion clears the handle, so a later DeleteStream call does
 * nothing.
 */
using UniRx;

public abstract class RunningStream
{
    private System.IDisposable runningStream_ = null;
    
    protected RunningStream() { }

    protected void RunStream(System.Func<System.Collections.IEnumerator> coroutine)
    {
        DeleteStream();
        
        runningStream_ = Observable.FromCoroutine(coroutine).IgnoreElements().Subscribe(_ => { }, () =>
        {
            this.runningStream_ = null;
        });
    }

    protected void DeleteStream()
    {
        if (this.runningStream_ != null)
        {
            this.runningStream_.Dispose();
        }

        this.runningStream_ = null;
    }
}
