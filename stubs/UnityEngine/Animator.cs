// Engine stand-in for UnityEngine.Animator: parameter names hash to ids; there is no animation here.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>A stable hash of a parameter or state name (FNV-1a).</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in name) hash = (hash ^ c) * 16777619;
                return (int)hash;
            }
        }
    }
}
