// Engine stand-in for UnityEngine.SkinnedMeshRenderer: a Renderer that also holds its root bone and skinning settings.
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        public Transform rootBone { get; set; }
        public bool updateWhenOffscreen { get; set; }
        public bool skinnedMotionVectors { get; set; } = true;
    }
}
