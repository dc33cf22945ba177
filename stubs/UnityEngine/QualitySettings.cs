// Engine stand-in for UnityEngine.QualitySettings: the vertical-sync setting the game sets, held as a value.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int vSyncCount;
    }
}
