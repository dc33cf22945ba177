/*
 * Weapon pickup: Start resolves the player's weaponselector, finding the scene's playercontroller
 * when none is assigned; a Player-tagged collider entering sets HaveWeapons[weaponNumber], calls
 * playSwithSound and destroys this object so it is collected once.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class TriggerWeapon : MonoBehaviour
    {
        private weaponselector inventory;

        public GameObject player;

        public int weaponNumber;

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
                inventory.HaveWeapons[weaponNumber] = true;
                inventory.playSwithSound();

                Destroy(gameObject);
            }
        }
    }
}
