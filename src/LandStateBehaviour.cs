/*
 * Clears the animator's jump flag whenever the landing state is exited, using a parameter hash
 * computed once per instance.
 */
using UnityEngine;

public class LandStateBehaviour : StateMachineBehaviour {

    private int jumpId = Animator.StringToHash("jump");

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool(jumpId, false);
    }
}
