/*
 * Keeps an ordered list of guards that have active requests and shows only the last one pushed.
 * When no manager instance exists, Push and Pop just show or hide the guard itself.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;

public class TapguardManager : SingletonBehaviour<TapguardManager> {

    public static bool Running {
        // False when no valid manager exists.
        get { return TapguardManager.IsValid ? Instance.requestedTapguard_.Count > 0 : false; }
    }

    private List<TapguardBehaviour> requestedTapguard_ = new List<TapguardBehaviour>();

    public static void Push( TapguardBehaviour guard )
    {
        if ( SingletonBehaviour<TapguardManager>.Instance == null )
        {
            guard.Visible = true;
            return;
        }
        Instance.PushGuard(guard);
    }

    public static void Pop( TapguardBehaviour guard )
    {
        if ( SingletonBehaviour<TapguardManager>.Instance == null )
        {
            guard.Visible = false;
            return;
        }
        Instance.PopGuard(guard);
    }

	public void PushGuard( TapguardBehaviour guard )
	{
        // Destroyed guards are dropped first; Remove before Add keeps each guard in the list once
        // and moves it to the end.
        requestedTapguard_.RemoveAll(x => x == null);
        requestedTapguard_.Remove(guard);
        requestedTapguard_.Add(guard);
        foreach ( var _ in requestedTapguard_.Select((v, i) => new { v, i }) )
        {
            // With list [A, B, C], only C is visible.
            _.v.Visible = ( _.i == requestedTapguard_.Count() - 1 );
        }
    }

    public void PopGuard( TapguardBehaviour guard )
    {
        requestedTapguard_.RemoveAll(x => x == null);
        // The popped guard is hidden even if it was not in the list; popping C from [A, B, C]
        // makes B visible.
        guard.Visible = false;
        requestedTapguard_.Remove(guard);
        foreach ( var _ in requestedTapguard_.Select((v, i) => new { v, i }) )
        {
            _.v.Visible = (_.i == requestedTapguard_.Count() - 1);
        }
	}
}
