/*
 * The grenade throw's delegate: where the throw starts and its look direction.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public partial class WeaponManagerUnet
    {
        public delegate void ThrowGrenade(UnityEngine.Vector3 origin, UnityEngine.Vector3 lookDirection);
    }
}
