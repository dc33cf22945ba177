// Engine stand-in for UnityEngine.AnimatorOverrideController: a controller with its own clips; here it carries the
// state machine data of the controller it overrides (see RuntimeAnimatorController) and is copied by Instantiate.
namespace UnityEngine
{
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
    }
}
