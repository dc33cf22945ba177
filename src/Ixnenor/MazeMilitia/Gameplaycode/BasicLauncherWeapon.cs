using PathologicalGames;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A launcher gun: each shot spawns a bullet from the pool "Bullet" at the muzzle while the clip
    /// has rounds; a reload fills the clip.
    /// </summary>
    public class BasicLauncherWeapon : LauncherWeaponBase
    {
        public void Fire()
        {
            if (currentAmmo <= 0)
            {
                return;
            }
            currentAmmo--;
            PoolManager.Pools["Bullet"].Spawn(bullet, muzzle.position, muzzle.rotation);
        }

        public void Reload()
        {
            currentAmmo = clipSize;
        }
    }
}
