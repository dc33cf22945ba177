// Engine stand-in for UnityEngine.Camera and AudioListener: nothing is drawn or heard here; a camera holds the view
// settings the game sets and reads (field of view, the layers it draws, the size of the top view).
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        /// <summary>One bit per layer it draws; every layer at first.</summary>
        public int cullingMask { get; set; } = -1;

        public float orthographicSize { get; set; } = 5f;
    }

    public sealed class AudioListener : Behaviour
    {
    }
}
