namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A thrown grenade: a bomb that sets itself off as it is thrown, so its fuse is the bomb's wait
    /// before it explodes.
    /// </summary>
    public class grenade : remotebomb
    {
        private void OnEnable()
        {
            detonate();
        }
    }
}
