/*
 * Kills the local player when a Player-tagged collider enters this trigger. The root object's name
 * is used to look up the player, who then gets the khudkushi damage type and full damage.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode {
public class Sea : MonoBehaviour
{
    private readonly IPlayerObjectProvider playerObjectProvider = new PlayerObjectProviderFromGameManager();

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(Constants.PlayerTag))
        {
            PlayerManager player = playerObjectProvider.GetPlayer(other.transform.root.gameObject.name);
            // Remote players are skipped, so each client applies this only to its own player.
            if (player && player.playerId.IsLocalPlayer())
            {
                player.playerHealth.SetDamageParams(new DamageParameters
                {
                    damageType = DamageParameters.DamageType.khudkushi
                });
                player.playerHealth.TakeFullDamage();
            }
        }
    }
}
}
