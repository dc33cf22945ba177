using System;
using CnControls;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The local player's weapon buttons: while CnFire or CnAim is held, fire or aim is raised each
    /// frame; CnReload and CnThrowGrenade raise reload and throw once a press.
    /// </summary>
    public class WeaponsInputTrigger : MonoBehaviour
    {
        public PlayerManager player;

        public Action fireEvent;
        public Action reloadEvent;
        public Action aimEvent;
        public Action throwGrenadeEvent;

        private void Update()
        {
            if (!player.IsLocalPlayer() || !player.IsAlive())
            {
                return;
            }
            Raise(fireEvent, CnInputManager.GetButton(Constants.CnFireInputString));
            Raise(aimEvent, CnInputManager.GetButton(Constants.CnAimInputString));
            Raise(reloadEvent, CnInputManager.GetButtonDown(Constants.CnReloadInputString));
            Raise(throwGrenadeEvent, CnInputManager.GetButtonDown(Constants.CnThrowGrenadeInputString));
        }

        private static void Raise(Action action, bool pressed)
        {
            if (pressed && action != null)
            {
                action();
            }
        }
    }
}
