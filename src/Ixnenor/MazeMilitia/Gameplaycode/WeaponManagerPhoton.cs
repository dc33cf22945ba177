/*
 * Carries weapon events for one networked player between its WeaponManagerMediator and Photon. The
 * Send methods run only on the client that owns this object's PhotonView, and they broadcast an
 * RPC by name to every client, the sender included. The matching PunRPC methods drop the call on
 * that owner and pass it to Mediator on every other client. So each action is applied locally by
 * the owner and then copied once on each remote client. Mediator must be set before any RPC
 * arrives.
 */
using UnityEngine;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class WeaponManagerPhoton : Photon.PunBehaviour, IWeaponManagerParticipant, IPlayerParticipant
    {
        public Transform myTransform;

        /// <summary>
        /// These strings are the RPC names that the Send methods pass to photonView.RPC, so each
        /// one must match a PunRPC method name below. Renaming a receiver without changing its
        /// string here breaks that event's delivery.
        /// </summary>
        string grenadeThrowMethod = "OnThrowGrenade";
        string remoterFireMethod = "OnRemoterFire";
        string pickupWeaponMethod = "ReceiveYouPickedUpWeaponOf";
        string weaponChangeMethod = "OnWeaponChangedListener";
        string weaponFireMethod = "OnWeaponFire";
        string weaponReloadMethod = "OnWeaponReload";
        string weaponAmmoCountReceiveMethod = "ReceiveWeaponAmmoCount";

        public WeaponManagerMediator Mediator { get; set; }
        public bool IsAI { get; set; }

        //
        // Methods
        //

        public bool IsLocalPlayer()
        {
            // This is true only on the client that owns this view. It decides which side sends
            // events and which side applies them.
            return photonView.isMine;
        }

        /// <summary>
        /// Adding PunRPC to a method makes it possible to call it over the network
        /// </summary>
        [PunRPC]
        public void ReceiveWeaponAmmoCount(byte weaponId, int currentAmmo, int totalAmmo)
        {
            // The owner also receives its own broadcast, because PhotonTargets.All includes the
            // sender. It returns here so that it does not apply an ammo count it already holds.
            if (IsLocalPlayer())
                return;

            Mediator.ReceiveWeaponAmmoCount (weaponId, currentAmmo, totalAmmo);
        }

        /// <summary>
        /// Adding PunRPC to a method makes it possible to call it over the network
        /// </summary>
        
        [PunRPC]
        public void OnThrowGrenade ()
        {
            if (IsLocalPlayer ())
                return;
            
            Mediator.OnThrowGrenade();
        }

        /// <summary>
        /// Both throw overloads are reached through the same RPC name. The arguments sent by
        /// SendThrowGrenadeEvent must match one of the two signatures.
        /// </summary>
        [PunRPC]
        public void OnThrowGrenade (Vector3 origin, Vector3 lookDirection)
        {
            if (IsLocalPlayer ())
                return;

            Mediator.OnThrowGrenade (origin, lookDirection);
        }

        /// <summary>
        /// Adding PunRPC to a method makes it possible to call it over the network
        /// </summary>
        
        [PunRPC]
        public void OnRemoterFire ()
        {
            if (IsLocalPlayer ())
                return;
            
            Mediator.OnRemoterFire();
        }

        [PunRPC]
        public void OnWeaponChangedListener(byte weaponId, byte upgradeLevel)
        {
            if (IsLocalPlayer ())
                return;
            
            Mediator.OnWeaponChangedListener (weaponId, upgradeLevel);
        }

        [PunRPC]
        public void OnWeaponFire()
        {
            if (IsLocalPlayer ())
                return;

            Mediator.OnWeaponFire ();
        }

        [PunRPC]
        public void OnWeaponReload()
        {
            if (IsLocalPlayer ())
                return;

            Mediator.OnWeaponReload ();
        }
        
        [PunRPC]
        public void ReceiveYouPickedUpWeaponOf(int playerId)
        {
            if (IsLocalPlayer ())
                return;
            
            Mediator.ReceiveYouPickedUpWeaponOf(playerId);
        }
        
        public void SendThrowGrenadeEvent ()
        {
            // Non-owners do nothing here, so only the owning client can start a broadcast for this
            // player.
            if (IsLocalPlayer ())
                photonView.RPC (grenadeThrowMethod, PhotonTargets.All);
        }

        public void SendThrowGrenadeEvent (Vector3 origin, Vector3 lookDirection)
        {
            if (IsLocalPlayer ())
                photonView.RPC (grenadeThrowMethod, PhotonTargets.All, origin, lookDirection);
        }

        public void SendRemoterFireEvent ()
        {
            if (IsLocalPlayer ())
                photonView.RPC (remoterFireMethod, PhotonTargets.All);
        }

        public bool IsServer()
        {
            // This reports whether the local client is the Photon master client, whoever owns this
            // view.
            return PhotonNetwork.isMasterClient;
        }

        public void SendYouPickedUpWeaponOf(int playerId)
        {
            if (IsLocalPlayer ())
                photonView.RPC (pickupWeaponMethod, PhotonTargets.All, playerId);
        }

        public void SendWeaponChangedEvent(byte weaponId, byte upgradeLevel)
        {
            // Both values travel as bytes, so weaponId and upgradeLevel must stay within 0 to 255.
            if (IsLocalPlayer ())
                photonView.RPC (weaponChangeMethod, PhotonTargets.All, weaponId, upgradeLevel);
        }

        public void SendWeaponFireEvent()
        {
            if (IsLocalPlayer ())
                photonView.RPC (weaponFireMethod, PhotonTargets.All);
        }

        public void SendWeaponReloadEvent()
        {
            if (IsLocalPlayer ())
                photonView.RPC (weaponReloadMethod, PhotonTargets.All);
        }

        public void SendWeaponAmmoCount(byte weaponId, int currentAmmo, int totalAmmo)
        {
            // Current and total ammo are sent together with the weapon id, so receivers replace
            // both counts in one step.
            if (IsLocalPlayer ())
                photonView.RPC (weaponAmmoCountReceiveMethod, PhotonTargets.All, weaponId, currentAmmo, totalAmmo);
        }

        void Awake()
        {
            // The transform is cached once here, so that myTransform is ready before any other
            // code reads it.
            myTransform = transform;
        }
    }
}
