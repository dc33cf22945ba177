/*
 * Bridges a molotov weapon object to player and game events. In Start it finds the root
 * PlayerManager and, only for the local player, subscribes to its death and respawn events and to
 * the round-limit event. It then resolves the first-person molotov and third-person
 * molotovThirdPerson components, keyed by this object's name, and hooks the fired event of the
 * view that isFps selects. Each firing reports to MainMenuManager and syncs usageCount between the
 * two views. Enabling and disabling switch auto-shoot off and back on, and OnDestroy undoes
 * Start's subscriptions.
 */
using UnityEngine;
using torrelio.ui.mazemilitia;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class MolotovEventRegister : MonoBehaviour
    {
        private molotov _molotov;
        public bool isFps;
        private molotovThirdPerson _molotovThirdPerson;

        private void OnMolotovFired()
        {
            MainMenuManager.Instance.OnNonLauncherWeaponFired(gameObject.name);
            // The view that isFps selects is the source: true copies the first-person count onto
            // the third-person one, false copies the other way.
            if (isFps)
                _molotovThirdPerson.usageCount = _molotov.usageCount;
            else
                _molotov.usageCount = _molotovThirdPerson.usageCount;
        }
        private void OnPlayerRespawned()
        {
            if (isFps)
                _molotov.OnPlayerRespawned();
            else
                _molotovThirdPerson.OnPlayerRespawned();
        }

        /// <summary>
        /// A round limit triggers the same respawn reset on whichever view isFps selects.
        /// </summary>
        private void OnRoundLimitReached()
        {
            if (isFps)
                _molotov.OnPlayerRespawned();
            else
                _molotovThirdPerson.OnPlayerRespawned();
        }


        /// <summary>
        /// Has no body, but Start and OnDestroy still add and remove it as a playerDied handler.
        /// </summary>
        void OnPlayerDied()
        {
        }

        void Awake()
        {

        }

        void OnEnable()
        {
            // Auto-shoot stays off while this object is enabled, and OnDisable turns it back on.
            PlayerManager pm = GetComponentInParent<PlayerManager>();
            if (pm)
                pm.SwitchOnAutoShoot(false);
        }

        // Use this for initialization
        void Start()
        {
            // Uses the PlayerManager on the root, while OnEnable and OnDisable search up the
            // parents.
            PlayerManager pm = transform.root.GetComponent<PlayerManager>();
            if (pm != null)
            {
                if (pm.weaponManager.IsLocalPlayer())
                {
                    pm.playerDied += OnPlayerDied;
                    pm.playerRespawned += OnPlayerRespawned;
                    if (GameManager.Instance)
                        GameManager.Instance.roundLimitReached += OnRoundLimitReached;
                }
            }

            if (pm != null)
            {
                // _molotov is only resolved for the local player, but the third-person component
                // is looked up for any player.
                if (pm.weaponManager.IsLocalPlayer())
                    _molotov = pm.weaponManager.weapons[gameObject.name].GetComponent<molotov>();
                _molotovThirdPerson = pm.weaponManager.weaponsThirdPerson[gameObject.name].GetComponent<molotovThirdPerson>();

            }
            // This subscription is outside the PlayerManager checks, so it runs whether or not
            // those succeeded.
            if (isFps)
                _molotov.molotovFired += OnMolotovFired;
            else
                _molotovThirdPerson.molotovFired += OnMolotovFired;
        }

        void OnDisable()
        {
            PlayerManager pm = GetComponentInParent<PlayerManager>();
            if (pm)
                pm.SwitchOnAutoShoot(true);
        }

        void OnDestroy()
        {
            // Removes the handlers Start added, under the same local-player check.
            PlayerManager pm = transform.root.GetComponent<PlayerManager>();
            if (pm != null)
            {
                if (pm.weaponManager.IsLocalPlayer())
                {
                    pm.playerDied -= OnPlayerDied;
                    pm.playerRespawned -= OnPlayerRespawned;
                    if (GameManager.Instance)
                        GameManager.Instance.roundLimitReached -= OnRoundLimitReached;
                }

            }
            if (isFps)
            {
                // Unity's boolean check skips components that were never resolved or are already
                // destroyed.
                if (_molotov)
                    _molotov.molotovFired -= OnMolotovFired;
            }
            else
            {
                if (_molotovThirdPerson)
                    _molotovThirdPerson.molotovFired -= OnMolotovFired;
            }
        }
    }
}
