/*
 * Wraps an action that runs on Dispose, so a using block ends with it.
 */
using System;

public class DisposableAction : IDisposable {
    private readonly Action action_;

    public DisposableAction(Action action) {
        action_ = action;
    }

    public void Dispose() {
        if(action_ != null) action_();
    }
}
