/*
 * Lets a weapon set the player's auto-shoot, but only for the local player: passing true switches
 * it off and false switches it on. Awake caches the transform.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class RPGHelper : MonoBehaviour
    {
        public Transform myTransform;
        public PlayerManager player;

        public void MaroVaroAvyo(bool avyo)
        {
            if(player.playerId.IsLocalPlayer())
            {
                player.SwitchOnAutoShoot(!avyo);
            }
        }

        void Awake()
        {
            this.myTransform = this.transform;
        }
    }
}
