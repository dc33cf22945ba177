using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A gun that launches pooled bullets from its muzzle: its clip and the bullet it fires.
    /// </summary>
    public class LauncherWeaponBase : MonoBehaviour
    {
        public Transform muzzle;
        public GameObject bullet;
        public int clipSize = 30;
        public int currentAmmo = 30;
    }
}
