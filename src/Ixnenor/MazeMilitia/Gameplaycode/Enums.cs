/*
 * Holds shared enums; the weapon action type has one value, for firing.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public static class Enums
    {
        public enum EWeaponActionType
        {
            WEAPON_FIRE
        }
    }
}
