/*
 * Polls the keyboard each frame for debug controls: F fires the weapon, R starts the reload
 * animation, D kills the player when enableDDead is set, and F4 asks GameManager to restart the
 * game. The F, R and D keys act only when playerManager reports the local player.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class BasicInputExample : MonoBehaviour
    {
        private LauncherWeaponBase _launcherWeapon;
        public PlayerManager playerManager;

        public bool enableDDead;

        private void Start()
        {
            _launcherWeapon = GetComponent<LauncherWeaponBase>();
        }

        // Update is called once per frame
        private void Update()
        {
            //Manages Shooting Inputs
            if (Input.GetKeyDown(KeyCode.F) && playerManager.IsLocalPlayer())
            {
                playerManager.weaponManager.TriggerWeaponFire();
            }

            if (Input.GetKeyDown(KeyCode.R) && playerManager.IsLocalPlayer())
            {
                DebugHelper.Log("Reloading", GetType().Name);
                playerManager.animationController.StartReloadingAnimation();
            }

            if (Input.GetKeyDown(KeyCode.D) && enableDDead && playerManager.IsLocalPlayer())
            {
                DebugHelper.Log("Reloading", GetType().Name);
                playerManager.MakePlayerDead(false);
                playerManager.animationController.StartDeadAnimation();
            }

            // F4 has no local-player check, so every enabled instance of this component calls the
            // restart RPC when the key goes down.
            if (Input.GetKeyDown(KeyCode.F4))
            {
                GameManager.Instance.RpcRestartGame();
            }
        }
    }
}
