namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Finds a player in the match by the name of its object.
    /// </summary>
    public interface IPlayerObjectProvider
    {
        PlayerManager GetPlayer(string gameObjectName);
    }
}
