namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A bonus that changes the damage its wearer takes: the damage it is handed, as it lets it through.
    /// </summary>
    public interface IPlayerItemDamageEffect
    {
        float GetAffectedDamage(float damage);
    }
}
