// Engine stand-in for UnityEngine.AnimatorStateInfo: which state a layer is in, by the hash of "Layer.State".
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly int _fullPathHash;

        internal AnimatorStateInfo(int fullPathHash) { _fullPathHash = fullPathHash; }

        /// <summary>Animator.StringToHash of the layer name, a dot and the state name; 0 when there is no state.</summary>
        public int fullPathHash { get { return _fullPathHash; } }
    }
}
