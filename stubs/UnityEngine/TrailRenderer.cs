// Engine stand-in for UnityEngine.TrailRenderer: a Renderer holding the trail's widths and lifetime in seconds.
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float time { get; set; } = 5f;
    }
}
