/*
 * Names gameplay events as integer ids, each computed once with Animator.StringToHash from its
 * string name when the class is first used. Events can then be matched by comparing ints, as
 * BrainEventReactor does with each listener's eventHash.
 */
using UnityEngine;
public static class GameplayEvents
{
	/// <summary>
	/// These are static readonly rather than const because StringToHash runs at runtime, so they
	/// cannot appear in switch case labels or attribute arguments. The id depends on the exact
	/// string, so renaming one breaks matches against hashes stored from the old name.
	/// </summary>
	public static readonly int UMBRELLA_OPEN = Animator.StringToHash("UmbrellaOpen");
	public static readonly int UMBRELLA_CLOSE = Animator.StringToHash("UmbrellaClose");
	public static readonly int AIRFLOW_ENTER = Animator.StringToHash("AirFlowEnter");
	public static readonly int AIRFLOW_EXIT = Animator.StringToHash("AirFlowExit");
	public static readonly int STACK_ENTER = Animator.StringToHash("StackEnter");
	public static readonly int STACK_EXIT = Animator.StringToHash("StackExit");
	public static readonly int DIVING_ENTER = Animator.StringToHash("DivingEnter");
	public static readonly int DIVING_EXIT = Animator.StringToHash("DivingExit");
	public static readonly int JUMP = Animator.StringToHash("Jump");
	public static readonly int RECRUIT = Animator.StringToHash("Recruit");
	public static readonly int DISBAND = Animator.StringToHash("Disband");
	public static readonly int LEAVE_GROUP = Animator.StringToHash("LeaveGroup");
	public static readonly int LOOK_UP = Animator.StringToHash("LookUp");
	public static readonly int LOOK_DOWN = Animator.StringToHash("LookDown");
	public static readonly int STOP_LOOKING = Animator.StringToHash("StopLooking");
	public static readonly int DYING = Animator.StringToHash("Dying");
	public static readonly int RESURRECTING = Animator.StringToHash("Resurrecting");
	public static readonly int ENTER_DEFAULT_FORMATION = Animator.StringToHash("EnterDefaultFormation");
	public static readonly int ENTER_TIGHT_FORMATION = Animator.StringToHash("EnterTightFormation");
	public static readonly int ENTER_STACK_FORMATION = Animator.StringToHash("EnterStackFormation");
	public static readonly int ATTACHED = Animator.StringToHash("Attached");
	public static readonly int DROPPED = Animator.StringToHash("Dropped");
	public static readonly int POSITIONED = Animator.StringToHash("Positioned");
}
