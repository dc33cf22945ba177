using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The maze's enemies: the way points they patrol between, their death, and the end of an
    /// enemy's hold on the player it was aiming at.
    /// </summary>
    public class EnemyManager : MonoBehaviour
    {
        public static EnemyManager Instance;

        public Transform wayPoints;

        void Awake()
        {
            Instance = this;
        }

        /// <summary>The enemy is dead: it leaves the maze.</summary>
        public void KillEnemy(GameObject enemy)
        {
            enemy.SetActive(false);
        }

        /// <summary>The player left the enemy's range: the enemy no longer aims at that player.</summary>
        public void DeregisterEnemyWithTargetPlayer(PlayerHealth player, EnemyAI enemy)
        {
            if (enemy._enemySight.playerHealth == player)
            {
                enemy._enemySight.targetPlayer = null;
                enemy._enemySight.playerHealth = null;
            }
        }
    }
}
