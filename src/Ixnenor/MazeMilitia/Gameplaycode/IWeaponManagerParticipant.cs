/*
 * Every Send method has a matching handler. Weapon change pairs with OnWeaponChangedListener.
 * Fire, reload, grenade (with or without an origin and look direction) and remoter fire pair with
 * their On methods. Ammo count and picked-up weapon pair with their Receive methods. Here IsAI can
 * only be read, unlike on the player participant.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A player's weapons, local or networked: the events sent out and received back.
    /// </summary>
    public interface IWeaponManagerParticipant : IPlayerParticipant
    {
        WeaponManagerMediator Mediator { get; set; }
        bool IsAI { get; }

        bool IsServer();
        void SendWeaponChangedEvent(byte weaponId, byte upgradeLevel);
        void SendWeaponFireEvent();
        void SendWeaponReloadEvent();
        void SendThrowGrenadeEvent();
        void SendThrowGrenadeEvent(Vector3 origin, Vector3 lookDirection);
        void SendRemoterFireEvent();
        void SendWeaponAmmoCount(byte weaponId, int currentAmmo, int totalAmmo);
        void SendYouPickedUpWeaponOf(int playerId);

        void OnWeaponChangedListener(byte weaponId, byte upgradeLevel);
        void OnWeaponFire();
        void OnWeaponReload();
        void OnThrowGrenade();
        void OnThrowGrenade(Vector3 origin, Vector3 lookDirection);
        void OnRemoterFire();
        void ReceiveWeaponAmmoCount(byte weaponId, int currentAmmo, int totalAmmo);
        void ReceiveYouPickedUpWeaponOf(int playerId);
    }
}
