// Stand-in for Odin Inspector (Sirenix.OdinInspector): GamePlayEventSync.cs imports the namespace but uses none of
// its attributes, so the namespace holds only this internal marker, enough for the using directive to resolve.
namespace Sirenix.OdinInspector
{
    internal static class OdinInspectorNamespace
    {
    }
}
