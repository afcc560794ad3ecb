using System;
using UnityEngine;

/// <summary>
/// Relays the animator's callbacks for the state (or machine) it sits on as events.
/// </summary>
public class StateMachineEvent : StateMachineBehaviour
{
	/// <summary>
	/// The signature matches StateMachineBehaviour's state callbacks, so each call is relayed
	/// unchanged.
	/// </summary>
	public delegate void StateEventHandler(Animator animator, AnimatorStateInfo stateInfo, int layerIndex);

	public event StateEventHandler OnStateEntered;
	public event StateEventHandler OnStateExited;
	public event StateEventHandler OnStateUpdated;
	public event Action<Animator, int> OnStateMachineEntered;

	/// <summary>
	/// On a whole machine this hears every state, so listeners tell states apart through stateInfo,
	/// for example with IsTag.
	/// </summary>
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (OnStateEntered != null)
			OnStateEntered(animator, stateInfo, layerIndex);
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (OnStateExited != null)
			OnStateExited(animator, stateInfo, layerIndex);
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (OnStateUpdated != null)
			OnStateUpdated(animator, stateInfo, layerIndex);
	}

	/// <summary>
	/// Machine entry supplies a path hash and no state info, hence the separate Action type.
	/// </summary>
	public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
	{
		if (OnStateMachineEntered != null)
			OnStateMachineEntered(animator, stateMachinePathHash);
	}
}
