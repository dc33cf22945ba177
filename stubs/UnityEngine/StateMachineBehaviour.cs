// Engine stand-in for UnityEngine.StateMachineBehaviour: a script on an animator state; each Animator makes its own
// instances of the classes a state names and calls OnStateExit when it leaves that state.
namespace UnityEngine
{
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        /// <summary>Called on the frame the animator finishes leaving the state; the base does nothing.</summary>
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
