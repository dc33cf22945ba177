using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Gives an animator its own clips while this object is enabled, and the animator's earlier
    /// controller back when it is disabled.
    /// </summary>
    public class AnimationClipsOverrider : MonoBehaviour
    {
        public Animator animator;
        public AnimatorOverrideController overrideController;

        private RuntimeAnimatorController _previous;

        private void OnEnable()
        {
            _previous = animator.runtimeAnimatorController;
            animator.runtimeAnimatorController = overrideController;
        }

        private void OnDisable()
        {
            animator.runtimeAnimatorController = _previous;
        }
    }
}
