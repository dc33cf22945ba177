namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A bonus an equipped item gives its wearer, set up once with its value and, for a bonus that
    /// lasts a while, its time in seconds.
    /// </summary>
    public interface IPlayerItemEffect
    {
        void Initialize(PlayerManager playerManager, float effectValue, float time = -1);
    }
}
