/*
 * Ammo pickup: Start resolves the player's weaponselector, finding the scene's playercontroller
 * when none is assigned; a Player-tagged collider entering adds ammo for weaponNumber, calls
 * playSwithSound and returns this object to the Bullet pool.
 */
using PathologicalGames;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class TriggerClip : MonoBehaviour
    {
        private weaponselector inventory;

        public GameObject player;

        public int weaponNumber;

        public int ammo;

        private void Start()
        {
            if (player == null)
            {
                player = FindObjectOfType<playercontroller>().gameObject;
            }

            inventory = player.GetComponent<weaponselector>();
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.tag == "Player")
            {
                inventory.PickAmmo(weaponNumber, ammo);
                inventory.playSwithSound();

                PoolManager.Pools["Bullet"].Despawn(transform);
            }
        }
    }
}
