/*
 * Keeps the local player's first-person and third-person pulse pistol views in step. Start
 * subscribes to the round-limit event and to the fire event of the view chosen by isFps, and
 * OnDestroy removes the same handlers under the same conditions. Each shot is reported to the main
 * menu manager by object name, then the firing view's usage count is copied to the other view.
 * Respawn and round limit both call OnPlayerRespawned on the active view only.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class PulsePistolHelper : MonobehaviorBase
    {
        public bool isFps;
        public pulser pulser;
        public pulserThirdPerson pulserThirdPerson;
        public PlayerManager player;

        void OnFired()
        {
            torrelio.ui.mazemilitia.MainMenuManager.Instance.OnNonLauncherWeaponFired(gameObject.name);

            // If either view is missing, the menu still hears of the shot but no count is copied.
            if (pulser && pulserThirdPerson)
            {
                // The active view is the source, so an FPS usage count of 5 overwrites the
                // third-person count with 5.
                if (isFps)
                {
                    pulserThirdPerson.usageCount = pulser.usageCount;
                }
                else
                {
                    pulser.usageCount = pulserThirdPerson.usageCount;
                }
            }
        }

        void OnPlayerRespawned()
        {
            if (pulser && pulserThirdPerson)
            {
                if (isFps)
                {
                    pulser.OnPlayerRespawned();
                }
                else
                {
                    pulserThirdPerson.OnPlayerRespawned();
                }
            }
        }

        /// <summary>
        /// Reaching the round limit is handled exactly like a respawn.
        /// </summary>
        void OnRoundLimitReached()
        {
            if (pulser && pulserThirdPerson)
            {
                if (isFps)
                {
                    pulser.OnPlayerRespawned();
                }
                else
                {
                    pulserThirdPerson.OnPlayerRespawned();
                }
            }
        }

        void Start()
        {
            // Only the local player's helper subscribes, and with player unassigned nothing is
            // hooked up.
            if (player != null && player.weaponManager.IsLocalPlayer())
            {

                if (GameManager.Instance)
                {
                    GameManager.Instance.roundLimitReached += OnRoundLimitReached;
                }
                // If isFps is set but pulser is missing, the third-person event is used instead,
                // and OnDestroy follows the same branch.
                if (isFps && pulser)
                {
                    pulser.fireEvent += OnFired;
                }
                else if (pulserThirdPerson)
                {
                    pulserThirdPerson.fireEvent += OnFired;
                }
            }
        }

        private void OnDestroy()
        {
            if (player != null && player.weaponManager.IsLocalPlayer())
            {
                if (GameManager.Instance)
                {
                    GameManager.Instance.roundLimitReached -= OnRoundLimitReached;
                }
                if (isFps && pulser)
                {

                    if (pulser)
                    {
                        pulser.fireEvent -= OnFired;
                    }
                }
                else
                {
                    if (pulserThirdPerson)
                    {
                        pulserThirdPerson.fireEvent -= OnFired;
                    }
                }
            }
        }
    }
}
