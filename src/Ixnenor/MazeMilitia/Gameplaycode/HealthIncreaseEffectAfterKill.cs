/*
 * Heals the player by a fixed amount on every enemy kill. Initialize stores the amount and the
 * player and subscribes to the kill event, and the handler reads both each time it fires.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class HealthIncreaseEffectAfterKill : IPlayerItemEffect
    {
        private PlayerManager _player;

        private float _increaseValue = 0;
        public void Initialize(PlayerManager playerManager, float effectValue, float time = -1)
        {
            _increaseValue = effectValue;
            // With a null player nothing is subscribed, so the stored amount is never used.
            if (playerManager != null)
            {
                _player = playerManager;
                playerManager.killedEnemy += KilledEnemy;
            }
        }

        private void KilledEnemy()
        {
            // Skips the heal when no player was stored.
            if (_player)
            {
                _player.playerHealth.IncreaseHealthByValue(_increaseValue);
            }
        }
    }
}
