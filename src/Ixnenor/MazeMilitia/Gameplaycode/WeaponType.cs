/*
 * Which of a player's two weapon slots a weapon fills.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public enum WeaponType
    {
        Primary,
        Secondary
    }
}
