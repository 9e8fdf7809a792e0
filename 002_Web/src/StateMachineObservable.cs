using UnityEngine;

/// <summary>
/// Base of the game's animator state machine behaviours; they override the state callbacks.
/// </summary>
public class StateMachineObservable : StateMachineBehaviour
{
}
