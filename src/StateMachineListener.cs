using UnityEngine;

/// <summary>
/// Every state callback is an empty override, so attaching this behaviour to an Animator state
/// changes nothing. Each body is a place to react to state entry, exit, per-frame update, root
/// motion or the IK pass for that state.
/// </summary>
public class StateMachineListener : StateMachineBehaviour
{

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }


    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }


    // OnStateUpdate is called at each frame between OnStateEnter and OnStateExit calls, but can also be factored into its own function (see below)
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    // OnStateMove is called at each frame between OnStateEnter and OnStateExit calls, if rootMotion is active, after the state and rootMotion has been applied, but before any IK pass
    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    // OnStateIK is called each frame à between OnStateEnter and OnStateExit calls, if animator.IkPass is true, allowing to perform Inverse Kinematic on the model
    override public void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
    
}
