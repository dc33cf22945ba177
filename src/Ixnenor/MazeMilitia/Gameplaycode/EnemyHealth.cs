/*
 * Keeps an enemy's hit points. Each PlayerBullet trigger contact subtracts a fixed damage value.
 * At zero or below the health is clamped to 0, the trigger collider is disabled, the static kill
 * event is raised, and the object is handed to EnemyManager.KillEnemy. OnEnable restores 100
 * health and the trigger, so a reused object starts fresh.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class EnemyHealth : MonoBehaviour
    {
        public delegate void EnemyKilled();
        public static EnemyKilled enemyKilled;
        float health = 100;
        public Collider trigger;
        public float damage = 5;
        public float amount = 5;

        public float Health
        {
            get
            {
                return health;
            }
            set
            {
                health = value;
                // Each assignment of zero or less repeats every kill step, including the event and
                // the KillEnemy call.
                if (health <= 0)
                {
                    health = 0;
                    trigger.enabled = false;
                    OnEnemyKilled();
                    EnemyManager.Instance.KillEnemy(this.gameObject);
                }
            }
        }

        public static void OnEnemyKilled()
        {
            if (enemyKilled != null)
            {
                enemyKilled();
            }
        }

        public void TakeDamage(float amount)
        {
            Health -= amount;
        }
        void OnEnable()
        {
            // Writes the field directly, so re-enabling does not run the kill checks in the
            // setter.
            health = 100;
            trigger.enabled = true;
        }
        void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("PlayerBullet"))
            {
                // Uses this component's damage field, not a value from the bullet. At 5 per hit,
                // 20 hits take 100 to 0.
                TakeDamage(damage);

            }
        }


    }

}
