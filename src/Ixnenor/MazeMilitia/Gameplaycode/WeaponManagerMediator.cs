/*
 * Routes weapon events between a weapon manager and a peer participant component found on the same
 * object. Outgoing Send calls go to the peer, and incoming On and Receive calls go back to the
 * weapon manager. When no peer exists, sends are dropped and the server and local checks default
 * to true.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class WeaponManagerMediator
    {
        /// <summary>
        /// The local side: it receives the On and Receive calls and is the only participant checked
        /// for IsAI.
        /// </summary>
        private IWeaponManagerParticipant _weaponManager;
        /// <summary>
        /// The peer that carries Send calls; it stays null when the object has no other
        /// participant, which turns every Send method into a no-op.
        /// </summary>
        private IWeaponManagerParticipant _weaponManagerNetworked;

        private WeaponManagerMediator(IWeaponManagerParticipant weaponManager)
        {
            _weaponManager = weaponManager;
            // The cast means only a WeaponManager can be passed; any other non-null implementation
            // throws InvalidCastException here.
            IList<IWeaponManagerParticipant> participants = InterfaceHelper.GetInterfaceComponents<IWeaponManagerParticipant>((WeaponManager)weaponManager, false);
            for (int i = 0; i < participants.Count; i++)
            {
                // Every participant, including the weapon manager itself, gets this mediator,
                // which is what keeps the otherwise unreferenced instance reachable.
                participants[i].Mediator = this;
                // When several non-manager participants exist, the last one in the list wins: for
                // [manager, netA, netB] the peer becomes netB.
                if (participants[i] != weaponManager)
                {
                    _weaponManagerNetworked = participants[i];
                }
            }
        }

        public static void CreateInstance(IWeaponManagerParticipant weaponManager)
        {
            // The reference is discarded; participants reach the mediator through the Mediator
            // property set by the constructor.
            new WeaponManagerMediator(weaponManager);
        }

        public bool IsServer()
        {
            // With no peer this returns true; otherwise it returns the peer's answer.
            return _weaponManagerNetworked == null || _weaponManagerNetworked.IsServer();
        }

        public bool IsLocalPlayer()
        {
            // An AI-driven manager is never local, even when the peer reports local or there is no
            // peer.
            return (_weaponManagerNetworked == null || _weaponManagerNetworked.IsLocalPlayer()) && !_weaponManager.IsAI;
        }

        /// <summary>
        /// Outgoing events like this one go only to the peer and are silently dropped when none was
        /// found.
        /// </summary>
        public void SendWeaponChangedEvent(byte weaponId, byte upgradeLevel)
        {
            if (_weaponManagerNetworked != null)
            {
                _weaponManagerNetworked.SendWeaponChangedEvent(weaponId, upgradeLevel);
            }
        }

        public void SendWeaponFireEvent()
        {
            if (_weaponManagerNetworked != null)
            {
                _weaponManagerNetworked.SendWeaponFireEvent();
            }
        }

        public void SendWeaponReloadEvent()
        {
            if (_weaponManagerNetworked != null)
            {
                _weaponManagerNetworked.SendWeaponReloadEvent();
            }
        }

        public void SendThrowGrenadeEvent()
        {
            if (_weaponManagerNetworked != null)
            {
                _weaponManagerNetworked.SendThrowGrenadeEvent();
            }
        }

        public void SendThrowGrenadeEvent(Vector3 origin, Vector3 lookDirection)
        {
            if (_weaponManagerNetworked != null)
            {
                _weaponManagerNetworked.SendThrowGrenadeEvent(origin, lookDirection);
            }
        }

        public void SendRemoterFireEvent()
        {
            if (_weaponManagerNetworked != null)
            {
                _weaponManagerNetworked.SendRemoterFireEvent();
            }
        }

        /// <summary>
        /// Inbound counterpart of SendWeaponChangedEvent: the peer calls this to hand the event to
        /// the local manager.
        /// </summary>
        public void OnWeaponChangedListener(byte weaponId, byte upgradeLevel)
        {
            if (_weaponManager != null)
            {
                _weaponManager.OnWeaponChangedListener(weaponId, upgradeLevel);
            }
        }

        public void OnWeaponFire()
        {
            if (_weaponManager != null)
            {
                _weaponManager.OnWeaponFire();
            }
        }

        public void OnWeaponReload()
        {
            if (_weaponManager != null)
            {
                _weaponManager.OnWeaponReload();
            }
        }

        public void OnThrowGrenade()
        {
            if (_weaponManager != null)
            {
                _weaponManager.OnThrowGrenade();
            }
        }

        public void OnThrowGrenade(Vector3 origin, Vector3 lookDirection)
        {
            if (_weaponManager != null)
            {
                _weaponManager.OnThrowGrenade(origin, lookDirection);
            }
        }

        public void OnRemoterFire()
        {
            if (_weaponManager != null)
            {
                _weaponManager.OnRemoterFire();
            }
        }

        /// <summary>
        /// Outbound half of the ammo sync; ReceiveWeaponAmmoCount delivers the same three values to
        /// the local manager.
        /// </summary>
        public void SendWeaponAmmoCount(byte weaponId, int currentAmmo, int totalAmmo)
        {
            if (_weaponManagerNetworked != null)
            {
                _weaponManagerNetworked.SendWeaponAmmoCount(weaponId, currentAmmo, totalAmmo);
            }
        }

        public void ReceiveWeaponAmmoCount(byte weaponId, int currentAmmo, int totalAmmo)
        {
            if (_weaponManager != null)
            {
                _weaponManager.ReceiveWeaponAmmoCount(weaponId, currentAmmo, totalAmmo);
            }
        }

        public void SendYouPickedUpWeaponOf(int playerId)
        {
            if (_weaponManagerNetworked != null)
            {
                _weaponManagerNetworked.SendYouPickedUpWeaponOf(playerId);
            }
        }

        public void ReceiveYouPickedUpWeaponOf(int playerId)
        {
            if (_weaponManager != null)
            {
                _weaponManager.ReceiveYouPickedUpWeaponOf(playerId);
            }
        }
    }
}
