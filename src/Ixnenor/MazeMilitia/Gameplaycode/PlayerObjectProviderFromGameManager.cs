namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A player's object is named after its unique id, the key of GameManager's player list.
    /// </summary>
    public class PlayerObjectProviderFromGameManager : IPlayerObjectProvider
    {
        public PlayerManager GetPlayer(string gameObjectName)
        {
            return GameManager.Instance.GetPlayerOfId(gameObjectName);
        }
    }
}
