/*
 * Routes animator state callbacks to per-state handlers chosen by the state's full path hash. Each
 * of OnStateEnter, OnStateExit, OnStateUpdate and OnStateIK switches on stateInfo.fullPathHash,
 * invokes the matching per-state delegate field if one is set, and then invokes the matching
 * catch-all delegate for every state. Callers subscribe by assigning or adding to the public
 * delegate fields, so the class holds no state beyond those fields. Adding a new animator state
 * means adding a hash constant, a name constant, its delegate fields and a case in each of the
 * four switches.
 */
using System;
using UnityEngine;

/// <summary>
/// Marked serializable so it can be stored as a field of another serializable object; all members
/// that hold behaviour are public delegate fields, so any holder of the instance can read, replace
/// or add to them.
/// </summary>
[Serializable]
public class BattleActionAnimatorStateMachine : StateMachineObservable
{

	/// <summary>
	/// Hash constants used as case labels in the four dispatch switches; a state is recognised only
	/// when stateInfo.fullPathHash equals one of these values exactly. Because C# case labels must
	/// be distinct constants, two equal values here would stop the class from compiling rather than
	/// silently sending one state's events to another.
	/// </summary>
	public const int StateIdIdling_Idle                  = 960619265;
	public const int StateIdIdling_Dead                  = 138420016;
	public const int StateIdIdling_DeadEnd               = -1487085625;
	public const int StateIdIdling_Asphyxial             = -1262507889;
	public const int StateIdIdling_Escape                = -1991346561;
	public const int StateIdIdling_EscapeEnd             = -1893865390;
	public const int StateIdIdling_Entry                 = 824061019;
	/// <summary>
	/// Names without the Idling_ prefix sit at the top level of this list; the prefix only groups
	/// the idling states and has no effect on dispatch, which compares hashes alone.
	/// </summary>
	public const int StateIdReactionDamageSoft           = -922287829;
	public const int StateIdMoveShortJump                = 1977157416;
	public const int StateIdMoveDirect                   = 435770286;
	public const int StateIdMoveLongJump                 = 1634782069;
	public const int StateIdReactionKnockBack            = -713307977;
	public const int StateIdMoveOneStep                  = -515705019;
	public const int StateIdMoveWarp                     = -1642835994;
	public const int StateIdReactionDamageHard           = 2006465422;
	/// <summary>
	/// Last of the sixteen recognised hashes; a hash not in this list still reaches the catch-all
	/// delegates but no per-state delegate.
	/// </summary>
	public const int StateIdAction0                      = -889783331;

	/// <summary>
	/// Readable state names, each paired with the hash constant sharing its suffix
	/// (StateIdling_Idle with StateIdIdling_Idle, and so on). None of the dispatch code compares
	/// against these strings, so changing one does not change which handler runs.
	/// </summary>
	public const string StateIdling_Idle                  = "Idle";
	public const string StateIdling_Dead                  = "Dead";
	public const string StateIdling_DeadEnd               = "DeadEnd";
	public const string StateIdling_Asphyxial             = "Asphyxial";
	public const string StateIdling_Escape                = "Escape";
	public const string StateIdling_EscapeEnd             = "EscapeEnd";
	public const string StateIdling_Entry                 = "Entry";
	public const string StateReactionDamageSoft           = "ReactionDamageSoft";
	public const string StateMoveShortJump                = "MoveShortJump";
	public const string StateMoveDirect                   = "MoveDirect";
	public const string StateMoveLongJump                 = "MoveLongJump";
	public const string StateReactionKnockBack            = "ReactionKnockBack";
	public const string StateMoveOneStep                  = "MoveOneStep";
	public const string StateMoveWarp                     = "MoveWarp";
	public const string StateReactionDamageHard           = "ReactionDamageHard";
	public const string StateAction0                      = "Action0";

	/// <summary>
	/// Each state has five delegate fields following the pattern Enter, Exit, Move, Update and Ik;
	/// they all take the animator, the state info and the layer index exactly as received. Because
	/// they are plain delegate fields, += adds a handler while = replaces every handler already
	/// attached, so subscribers should prefer += when several listeners share one instance.
	/// </summary>
	public Action<Animator, AnimatorStateInfo, int>      onStateEnterToIdling_Idle_;
	public Action<Animator, AnimatorStateInfo, int>      onStateExitFromIdling_Idle_;
	public Action<Animator, AnimatorStateInfo, int>      onStateMoveIdling_Idle_;
	public Action<Animator, AnimatorStateInfo, int>      onStateUpdateIdling_Idle_;
	/// <summary>
	/// The Ik field for a state is raised from OnStateIK, not from OnStateUpdate, so handlers
	/// needing the inverse kinematics pass must be attached here.
	/// </summary>
	public Action<Animator, AnimatorStateInfo, int>      onStateIkIdling_Idle_;

	public Action<Animator, AnimatorStateInfo, int>      onStateEnterToIdling_Dead_;
	public Action<Animator, AnimatorStateInfo, int>      onStateExitFromIdling_Dead_;
	public Action<Animator, AnimatorStateInfo, int>      onStateMoveIdling_Dead_;
	public Action<Animator, AnimatorStateInfo, int>      onStateUpdateIdling_Dead_;
	public Action<Animator, AnimatorStateInfo, int>      onStateIkIdling_Dead_;

	public Action<Animator, AnimatorStateInfo, int>      onStateEnterToIdling_DeadEnd_;
	public Action<Animator, AnimatorStateInfo, int>      onStateExitFromIdling_DeadEnd_;
	public Action<Animator, AnimatorStateInfo, int>      onStateMoveIdling_DeadEnd_;
	public Action<Animator, AnimatorStateInfo, int>      onStateUpdateIdling_DeadEnd_;
	public Action<Animator, AnimatorStateInfo, int>      onStateIkIdling_DeadEnd_;

	public Action<Animator, AnimatorStateInfo, int>      onStateEnterToIdling_Asphyxial_;
	public Action<Animator, AnimatorStateInfo, int>      onStateExitFromIdling_Asphyxial_;
	public Action<Animator, AnimatorStateInfo, int>      onStateMoveIdling_Asphyxial_;
	public Action<Animator, AnimatorStateInfo, int>      onStateUpdateIdling_Asphyxial_;
	public Action<Animator, AnimatorStateInfo, int>      onStateIkIdling_Asphyxial_;

	public Action<Animator, AnimatorStateInfo, int>      onStateEnterToIdling_Escape_;
	public Action<Animator, AnimatorStateInfo, int>      onStateExitFromIdling_Escape_;
	public Action<Animator, AnimatorStateInfo, int>      onStateMoveIdling_Escape_;
	public Action<Animator, AnimatorStateInfo, int>      onStateUpdateIdling_Escape_;
	public Action<Animator, AnimatorStateInfo, int>      onStateIkIdling_Escape_;

	public Action<Animator, AnimatorStateInfo, int>      onStateEnterToIdling_EscapeEnd_;
	public Action<Animator, AnimatorStateInfo, int>      onStateExitFromIdling_EscapeEnd_;
	public Action<Animator, AnimatorStateInfo, int>      onStateMoveIdling_EscapeEnd_;
	public Action<Animator, AnimatorStateInfo, int>      onStateUpdateIdling_EscapeEnd_;
	public Action<Animator, AnimatorStateInfo, int>      onStateIkIdling_EscapeEnd_;

	public Action<Animator, AnimatorStateInfo, int>      onStateEnterToIdling_Entry_;
	public Action<Animator, AnimatorStateInfo, int>      onStateExitFromIdling_Entry_;
	public Action<Animator, AnimatorStateInfo, int>      onStateMoveIdling_Entry_;
	public Action<Animator, AnimatorStateInfo, int>      onStateUpdateIdling_Entry_;
	public Action<Animator, AnimatorStateInfo, int>      onStateIkIdling_Entry_;

	/// <summary>
	/// Reaction states follow the same five-field layout as the idling states above, so a handler
	/// for one reaction never fires for another even when both are entered on the same frame.
	/// </summary>
	public Action<Animator, AnimatorStateInfo, int>      onStateEnterToReactionDamageSoft_;
	public Action<Animator, AnimatorStateInfo, int>      onStateExitFromReactionDamageSoft_;
	public Action<Animator, AnimatorStateInfo, int>      onStateMoveReactionDamageSoft_;
	public Action<Animator, AnimatorStateInfo, int>      onStateUpdateReactionDamageSoft_;
	public Action<Animator, AnimatorStateInfo, int>      onStateIkReactionDamageSoft_;

	public Action<Animator, AnimatorStateInfo, int>      onStateEnterToMoveShortJump_;
	public Action<Animator, AnimatorStateInfo, int>      onStateExitFromMoveShortJump_;
	public Action<Animator, AnimatorStateInfo, int>      onStateMoveMoveShortJump_;
	public Action<Animator, AnimatorStateInfo, int>      onStateUpdateMoveShortJump_;
	public Action<Animator, AnimatorStateInfo, int>      onStateIkMoveShortJump_;

	public Action<Animator, AnimatorStateInfo, int>      onStateEnterToMoveDirect_;
	public Action<Animator, AnimatorStateInfo, int>      onStateExitFromMoveDirect_;
	public Action<Animator, AnimatorStateInfo, int>      onStateMoveMoveDirect_;
	public Action<Animator, AnimatorStateInfo, int>      onStateUpdateMoveDirect_;
	public Action<Animator, AnimatorStateInfo, int>      onStateIkMoveDirect_;

	public Action<Animator, AnimatorStateInfo, int>      onStateEnterToMoveLongJump_;
	public Action<Animator, AnimatorStateInfo, int>      onStateExitFromMoveLongJump_;
	public Action<Animator, AnimatorStateInfo, int>      onStateMoveMoveLongJump_;
	public Action<Animator, AnimatorStateInfo, int>      onStateUpdateMoveLongJump_;
	public Action<Animator, AnimatorStateInfo, int>      onStateIkMoveLongJump_;

	public Action<Animator, AnimatorStateInfo, int>      onStateEnterToReactionKnockBack_;
	public Action<Animator, AnimatorStateInfo, int>      onStateExitFromReactionKnockBack_;
	public Action<Animator, AnimatorStateInfo, int>      onStateMoveReactionKnockBack_;
	public Action<Animator, AnimatorStateInfo, int>      onStateUpdateReactionKnockBack_;
	public Action<Animator, AnimatorStateInfo, int>      onStateIkReactionKnockBack_;

	public Action<Animator, AnimatorStateInfo, int>      onStateEnterToMoveOneStep_;
	public Action<Animator, AnimatorStateInfo, int>      onStateExitFromMoveOneStep_;
	public Action<Animator, AnimatorStateInfo, int>      onStateMoveMoveOneStep_;
	public Action<Animator, AnimatorStateInfo, int>      onStateUpdateMoveOneStep_;
	public Action<Animator, AnimatorStateInfo, int>      onStateIkMoveOneStep_;

	public Action<Animator, AnimatorStateInfo, int>      onStateEnterToMoveWarp_;
	public Action<Animator, AnimatorStateInfo, int>      onStateExitFromMoveWarp_;
	public Action<Animator, AnimatorStateInfo, int>      onStateMoveMoveWarp_;
	public Action<Animator, AnimatorStateInfo, int>      onStateUpdateMoveWarp_;
	public Action<Animator, AnimatorStateInfo, int>      onStateIkMoveWarp_;

	public Action<Animator, AnimatorStateInfo, int>      onStateEnterToReactionDamageHard_;
	public Action<Animator, AnimatorStateInfo, int>      onStateExitFromReactionDamageHard_;
	public Action<Animator, AnimatorStateInfo, int>      onStateMoveReactionDamageHard_;
	public Action<Animator, AnimatorStateInfo, int>      onStateUpdateReactionDamageHard_;
	public Action<Animator, AnimatorStateInfo, int>      onStateIkReactionDamageHard_;

	/// <summary>
	/// Action0 is the only action state listed; its fields behave like every other state's and fire
	/// only when the hash equals StateIdAction0.
	/// </summary>
	public Action<Animator, AnimatorStateInfo, int>      onStateEnterToAction0_;
	public Action<Animator, AnimatorStateInfo, int>      onStateExitFromAction0_;
	public Action<Animator, AnimatorStateInfo, int>      onStateMoveAction0_;
	public Action<Animator, AnimatorStateInfo, int>      onStateUpdateAction0_;
	public Action<Animator, AnimatorStateInfo, int>      onStateIkAction0_;

	/// <summary>
	/// Catch-all delegates raised after the per-state delegate on every call, whether or not the
	/// hash matched a case. For example, an enter with hash 435770286 calls
	/// onStateEnterToMoveDirect_ and then onStateEnter_, while an enter with any unlisted hash
	/// calls only onStateEnter_.
	/// </summary>
	public Action<Animator, AnimatorStateInfo, int>      onStateEnter_;
	public Action<Animator, AnimatorStateInfo, int>      onStateExit_;
	public Action<Animator, AnimatorStateInfo, int>      onStateUpdate_;
	public Action<Animator, AnimatorStateInfo, int>      onStateIk_;

	/// <summary>
	/// Raised with the info of the state being entered; the per-state handler runs first so that a
	/// catch-all handler can observe anything the specific handler has already set up.
	/// </summary>
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Matching uses the full path hash rather than the short name hash, so the state must be
		// identified by its full path in the animator for a case to match.
		switch (stateInfo.fullPathHash)
		{
			// Every case follows the same pattern: skip when the field is null, otherwise invoke
			// it with the arguments unchanged, then break so no other state's handler runs.
			case StateIdIdling_Idle:
				if (onStateEnterToIdling_Idle_ != null)
					onStateEnterToIdling_Idle_( animator, stateInfo, layerIndex );
			// The break ends the case so control falls to the catch-all invocation below; C#
			// forbids falling through into the next case here.
			break;
			case StateIdIdling_Dead:
				if (onStateEnterToIdling_Dead_ != null)
					onStateEnterToIdling_Dead_( animator, stateInfo, layerIndex );
			break;
			case StateIdIdling_DeadEnd:
				if (onStateEnterToIdling_DeadEnd_ != null)
					onStateEnterToIdling_DeadEnd_( animator, stateInfo, layerIndex );
			break;
			case StateIdIdling_Asphyxial:
				if (onStateEnterToIdling_Asphyxial_ != null)
					onStateEnterToIdling_Asphyxial_( animator, stateInfo, layerIndex );
			break;
			case StateIdIdling_Escape:
				if (onStateEnterToIdling_Escape_ != null)
					onStateEnterToIdling_Escape_( animator, stateInfo, layerIndex );
			break;
			case StateIdIdling_EscapeEnd:
				if (onStateEnterToIdling_EscapeEnd_ != null)
					onStateEnterToIdling_EscapeEnd_( animator, stateInfo, layerIndex );
			break;
			case StateIdIdling_Entry:
				if (onStateEnterToIdling_Entry_ != null)
					onStateEnterToIdling_Entry_( animator, stateInfo, layerIndex );
			break;
			case StateIdReactionDamageSoft:
				if (onStateEnterToReactionDamageSoft_ != null)
					onStateEnterToReactionDamageSoft_( animator, stateInfo, layerIndex );
			break;
			case StateIdMoveShortJump:
				if (onStateEnterToMoveShortJump_ != null)
					onStateEnterToMoveShortJump_( animator, stateInfo, layerIndex );
			break;
			case StateIdMoveDirect:
				if (onStateEnterToMoveDirect_ != null)
					onStateEnterToMoveDirect_( animator, stateInfo, layerIndex );
			break;
			case StateIdMoveLongJump:
				if (onStateEnterToMoveLongJump_ != null)
					onStateEnterToMoveLongJump_( animator, stateInfo, layerIndex );
			break;
			case StateIdReactionKnockBack:
				if (onStateEnterToReactionKnockBack_ != null)
					onStateEnterToReactionKnockBack_( animator, stateInfo, layerIndex );
			break;
			case StateIdMoveOneStep:
				if (onStateEnterToMoveOneStep_ != null)
					onStateEnterToMoveOneStep_( animator, stateInfo, layerIndex );
			break;
			case StateIdMoveWarp:
				if (onStateEnterToMoveWarp_ != null)
					onStateEnterToMoveWarp_( animator, stateInfo, layerIndex );
			break;
			case StateIdReactionDamageHard:
				if (onStateEnterToReactionDamageHard_ != null)
					onStateEnterToReactionDamageHard_( animator, stateInfo, layerIndex );
			break;
			case StateIdAction0:
				if (onStateEnterToAction0_ != null)
					onStateEnterToAction0_( animator, stateInfo, layerIndex );
			// No default case, so an unrecognised hash simply skips the switch and moves on to the
			// catch-all delegate.
			break;
		}

		// This call sits outside the switch and so runs for recognised and unrecognised states
		// alike; moving it inside a case would silence it for every other state.
		if (onStateEnter_ != null)
			onStateEnter_( animator, stateInfo, layerIndex );
	}

	/// <summary>
	/// Raised with the info of the state being left, so the hash identifies the old state, not the
	/// one the animator is moving to.
	/// </summary>
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Same case table as OnStateEnter but bound to the ExitFrom fields, so an enter handler
		// and an exit handler for one state are attached separately and either can be null without
		// affecting the other.
		switch (stateInfo.fullPathHash)
		{
			case StateIdIdling_Idle:
				if (onStateExitFromIdling_Idle_ != null)
					onStateExitFromIdling_Idle_( animator, stateInfo, layerIndex );
			break;
			case StateIdIdling_Dead:
				if (onStateExitFromIdling_Dead_ != null)
					onStateExitFromIdling_Dead_( animator, stateInfo, layerIndex );
			break;
			case StateIdIdling_DeadEnd:
				if (onStateExitFromIdling_DeadEnd_ != null)
					onStateExitFromIdling_DeadEnd_( animator, stateInfo, layerIndex );
			break;
			case StateIdIdling_Asphyxial:
				if (onStateExitFromIdling_Asphyxial_ != null)
					onStateExitFromIdling_Asphyxial_( animator, stateInfo, layerIndex );
			break;
			case StateIdIdling_Escape:
				if (onStateExitFromIdling_Escape_ != null)
					onStateExitFromIdling_Escape_( animator, stateInfo, layerIndex );
			break;
			case StateIdIdling_EscapeEnd:
				if (onStateExitFromIdling_EscapeEnd_ != null)
					onStateExitFromIdling_EscapeEnd_( animator, stateInfo, layerIndex );
			break;
			case StateIdIdling_Entry:
				if (onStateExitFromIdling_Entry_ != null)
					onStateExitFromIdling_Entry_( animator, stateInfo, layerIndex );
			break;
			case StateIdReactionDamageSoft:
				if (onStateExitFromReactionDamageSoft_ != null)
					onStateExitFromReactionDamageSoft_( animator, stateInfo, layerIndex );
			break;
			case StateIdMoveShortJump:
				if (onStateExitFromMoveShortJump_ != null)
					onStateExitFromMoveShortJump_( animator, stateInfo, layerIndex );
			break;
			case StateIdMoveDirect:
				if (onStateExitFromMoveDirect_ != null)
					onStateExitFromMoveDirect_( animator, stateInfo, layerIndex );
			break;
			case StateIdMoveLongJump:
				if (onStateExitFromMoveLongJump_ != null)
					onStateExitFromMoveLongJump_( animator, stateInfo, layerIndex );
			break;
			case StateIdReactionKnockBack:
				if (onStateExitFromReactionKnockBack_ != null)
					onStateExitFromReactionKnockBack_( animator, stateInfo, layerIndex );
			break;
			case StateIdMoveOneStep:
				if (onStateExitFromMoveOneStep_ != null)
					onStateExitFromMoveOneStep_( animator, stateInfo, layerIndex );
			break;
			case StateIdMoveWarp:
				if (onStateExitFromMoveWarp_ != null)
					onStateExitFromMoveWarp_( animator, stateInfo, layerIndex );
			break;
			case StateIdReactionDamageHard:
				if (onStateExitFromReactionDamageHard_ != null)
					onStateExitFromReactionDamageHard_( animator, stateInfo, layerIndex );
			break;
			case StateIdAction0:
				if (onStateExitFromAction0_ != null)
					onStateExitFromAction0_( animator, stateInfo, layerIndex );
			break;
		}

		// The catch-all exit handler runs after the state-specific one, mirroring the order used
		// on enter.
		if (onStateExit_ != null)
			onStateExit_( animator, stateInfo, layerIndex );
	}

	/// <summary>
	/// Empty override, so entering a sub-state machine raises none of this class's delegates; there
	/// are no fields for sub-state-machine events.
	/// </summary>
	public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
	{
	}

	/// <summary>
	/// Likewise empty, so leaving a sub-state machine is ignored here.
	/// </summary>
	public override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
	{
	}

	/// <summary>
	/// Called repeatedly while a state is active, so any handler attached here runs on each call;
	/// costly work in these handlers is multiplied by how often the caller raises this method.
	/// </summary>
	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Dispatches to the Update fields using the same hash table as enter and exit.
		switch (stateInfo.fullPathHash)
		{
			case StateIdIdling_Idle:
				if (onStateUpdateIdling_Idle_ != null)
					onStateUpdateIdling_Idle_( animator, stateInfo, layerIndex );
			break;
			case StateIdIdling_Dead:
				if (onStateUpdateIdling_Dead_ != null)
					onStateUpdateIdling_Dead_( animator, stateInfo, layerIndex );
			break;
			case StateIdIdling_DeadEnd:
				if (onStateUpdateIdling_DeadEnd_ != null)
					onStateUpdateIdling_DeadEnd_( animator, stateInfo, layerIndex );
			break;
			case StateIdIdling_Asphyxial:
				if (onStateUpdateIdling_Asphyxial_ != null)
					onStateUpdateIdling_Asphyxial_( animator, stateInfo, layerIndex );
			break;
			case StateIdIdling_Escape:
				if (onStateUpdateIdling_Escape_ != null)
					onStateUpdateIdling_Escape_( animator, stateInfo, layerIndex );
			break;
			case StateIdIdling_EscapeEnd:
				if (onStateUpdateIdling_EscapeEnd_ != null)
					onStateUpdateIdling_EscapeEnd_( animator, stateInfo, layerIndex );
			break;
			case StateIdIdling_Entry:
				if (onStateUpdateIdling_Entry_ != null)
					onStateUpdateIdling_Entry_( animator, stateInfo, layerIndex );
			break;
			case StateIdReactionDamageSoft:
				if (onStateUpdateReactionDamageSoft_ != null)
					onStateUpdateReactionDamageSoft_( animator, stateInfo, layerIndex );
			break;
			case StateIdMoveShortJump:
				if (onStateUpdateMoveShortJump_ != null)
					onStateUpdateMoveShortJump_( animator, stateInfo, layerIndex );
			break;
			case StateIdMoveDirect:
				if (onStateUpdateMoveDirect_ != null)
					onStateUpdateMoveDirect_( animator, stateInfo, layerIndex );
			break;
			case StateIdMoveLongJump:
				if (onStateUpdateMoveLongJump_ != null)
					onStateUpdateMoveLongJump_( animator, stateInfo, layerIndex );
			break;
			case StateIdReactionKnockBack:
				if (onStateUpdateReactionKnockBack_ != null)
					onStateUpdateReactionKnockBack_( animator, stateInfo, layerIndex );
			break;
			case StateIdMoveOneStep:
				if (onStateUpdateMoveOneStep_ != null)
					onStateUpdateMoveOneStep_( animator, stateInfo, layerIndex );
			break;
			case StateIdMoveWarp:
				if (onStateUpdateMoveWarp_ != null)
					onStateUpdateMoveWarp_( animator, stateInfo, layerIndex );
			break;
			case StateIdReactionDamageHard:
				if (onStateUpdateReactionDamageHard_ != null)
					onStateUpdateReactionDamageHard_( animator, stateInfo, layerIndex );
			break;
			case StateIdAction0:
				if (onStateUpdateAction0_ != null)
					onStateUpdateAction0_( animator, stateInfo, layerIndex );
			break;
		}

		// The catch-all update handler runs for every active state on each call, including states
		// not listed above.
		if (onStateUpdate_ != null)
			onStateUpdate_( animator, stateInfo, layerIndex );
	}

	/// <summary>
	/// Dispatches the inverse kinematics callback to the Ik fields, keeping the same order:
	/// per-state first, then the catch-all.
	/// </summary>
	public override void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// A state whose Ik field is null produces no per-state work here, and the catch-all still
		// runs.
		switch (stateInfo.fullPathHash)
		{
			case StateIdIdling_Idle:
				if (onStateIkIdling_Idle_ != null)
					onStateIkIdling_Idle_( animator, stateInfo, layerIndex );
			break;
			case StateIdIdling_Dead:
				if (onStateIkIdling_Dead_ != null)
					onStateIkIdling_Dead_( animator, stateInfo, layerIndex );
			break;
			case StateIdIdling_DeadEnd:
				if (onStateIkIdling_DeadEnd_ != null)
					onStateIkIdling_DeadEnd_( animator, stateInfo, layerIndex );
			break;
			case StateIdIdling_Asphyxial:
				if (onStateIkIdling_Asphyxial_ != null)
					onStateIkIdling_Asphyxial_( animator, stateInfo, layerIndex );
			break;
			case StateIdIdling_Escape:
				if (onStateIkIdling_Escape_ != null)
					onStateIkIdling_Escape_( animator, stateInfo, layerIndex );
			break;
			case StateIdIdling_EscapeEnd:
				if (onStateIkIdling_EscapeEnd_ != null)
					onStateIkIdling_EscapeEnd_( animator, stateInfo, layerIndex );
			break;
			case StateIdIdling_Entry:
				if (onStateIkIdling_Entry_ != null)
					onStateIkIdling_Entry_( animator, stateInfo, layerIndex );
			break;
			case StateIdReactionDamageSoft:
				if (onStateIkReactionDamageSoft_ != null)
					onStateIkReactionDamageSoft_( animator, stateInfo, layerIndex );
			break;
			case StateIdMoveShortJump:
				if (onStateIkMoveShortJump_ != null)
					onStateIkMoveShortJump_( animator, stateInfo, layerIndex );
			break;
			case StateIdMoveDirect:
				if (onStateIkMoveDirect_ != null)
					onStateIkMoveDirect_( animator, stateInfo, layerIndex );
			break;
			case StateIdMoveLongJump:
				if (onStateIkMoveLongJump_ != null)
					onStateIkMoveLongJump_( animator, stateInfo, layerIndex );
			break;
			case StateIdReactionKnockBack:
				if (onStateIkReactionKnockBack_ != null)
					onStateIkReactionKnockBack_( animator, stateInfo, layerIndex );
			break;
			case StateIdMoveOneStep:
				if (onStateIkMoveOneStep_ != null)
					onStateIkMoveOneStep_( animator, stateInfo, layerIndex );
			break;
			case StateIdMoveWarp:
				if (onStateIkMoveWarp_ != null)
					onStateIkMoveWarp_( animator, stateInfo, layerIndex );
			break;
			case StateIdReactionDamageHard:
				if (onStateIkReactionDamageHard_ != null)
					onStateIkReactionDamageHard_( animator, stateInfo, layerIndex );
			break;
			case StateIdAction0:
				if (onStateIkAction0_ != null)
					onStateIkAction0_( animator, stateInfo, layerIndex );
			break;
		}

		// Final catch-all call; like the other three methods, it runs even when no per-state case
		// matched.
		if (onStateIk_ != null)
			onStateIk_( animator, stateInfo, layerIndex );
	}
}
