namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>The prefabs a match spawns; the online player is the one the NetworkManager holds.</summary>
    public class PrefabManager
    {
        public static readonly PrefabManager Instance = new PrefabManager();

        public UnityEngine.GameObject GetOnlinePlayerPrefab()
        {
            return NetworkManager.Instance.onlinePlayerPrefab;
        }
    }
}
