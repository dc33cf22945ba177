using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The aiming laser from the held gun. With auto fire on, the gun fires by itself while the
    /// laser is on another player.
    /// </summary>
    public class LaserBeam : MonoBehaviour
    {
        public WeaponManager weaponManager;
        public float range = 100f;

        public bool IsAutoFireOn { get; set; }

        private void Update()
        {
            RaycastHit hit;
            if (IsAutoFireOn && weaponManager.currentWeapon != null && Physics.Raycast(transform.position, transform.forward, out hit, range))
            {
                PlayerManager target = hit.collider.GetComponentInParent<PlayerManager>();
                if (target != null && target != weaponManager.playerManager && target.IsAlive())
                {
                    weaponManager.currentWeapon.OnFireInputTriggered();
                }
            }
        }
    }
}
