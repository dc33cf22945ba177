// Engine stand-in for UnityEngine.AnimationClip: a clip asset; the game passes clips around and plays them by name.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
    }
}
