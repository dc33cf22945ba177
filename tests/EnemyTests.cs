using Host;
using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine;
using Xunit;
using MatchManager = Ixnenor.MazeMilitia.Gameplaycode.GameManager;

namespace Tests
{
    public class EnemyTests
    {
        [Fact]
        public void TheMinimapFollowsThePlayerMarksPlayersNearbyAndAHiddenBodyIsNotAnimated()
        {
            (PlayerManager player, PlayerManager bob) = DamageTests.Match();
            DamageTests.host.Execute("wait 3");
            Assert.Equal(player.transform.position + Vector3.up * MatchManager.Instance.minimap.height, MatchManager.Instance.minimap.transform.position);
            Assert.True(bob.miniMapItem.enabled);
            Assert.True(player.thirdPersonAnimationController.animator.enabled);

            bob.transform.position = player.transform.position + new Vector3(20f, 0f, 0f);
            player.playerBody.SetActive(false);
            DamageTests.host.Execute("wait 1.1");
            Assert.False(bob.miniMapItem.enabled);
            Assert.False(player.thirdPersonAnimationController.animator.enabled);
        }

        [Fact]
        public void TheEnemyFiresAtAPlayerItSeesAtOnceAgainAfterItsGunReloadsSeesOnlyInItsFieldOfViewAndDiesOfThePlayersRockets()
        {
            (PlayerManager player, PlayerManager _) = DamageTests.Match(alone: true);
            GameObject enemy = GameHost.Find(MatchManager.Instance.maze.name + "/Enemies/Enemy");
            EnemySight sight = enemy.GetComponent<EnemySight>();
            EnemyAI ai = enemy.GetComponent<EnemyAI>();
            Vector3 start = enemy.transform.position;
            // It keeps each way point of its patrol until it gets there, then goes on to another.
            UnityEngine.AI.NavMeshAgent agent = enemy.GetComponent<UnityEngine.AI.NavMeshAgent>();
            int turns = 0;
            for (int i = 0; i < 90; i++)
            {
                (Vector3 heading, bool there) = (agent.destination, agent.remainingDistance < agent.stoppingDistance);
                DamageTests.host.Execute("wait 0.1");
                if (agent.destination == heading)
                    continue;
                Assert.True(there);
                turns++;
            }
            Assert.True(turns > 1);
            DamageTests.host.Execute("wait 2");
            Assert.NotEqual(start, enemy.transform.position);
            Assert.False(sight.playerInRange);

            // First seen in front of it: shot at until the clip is empty, then again once the gun's clip (of 3 s) reloads it; each time
            // more than three of its rockets (5 each) strike him. By then it stands where he stood (its patrol goes on), so he steps
            // in front of it again.
            player.transform.position = enemy.transform.position + enemy.transform.forward * 3f - Vector3.up;
            DamageTests.host.Execute("wait 0.5");
            Assert.True(sight.playerInSight);
            Assert.True(ai.gun.currentAmmo < ai.gun.clipSize);
            Assert.True(player.playerHealth.Health < 100f - 3 * 5f);
            DamageTests.host.Execute("wait 1");
            Assert.Equal(0, ai.gun.currentAmmo);
            player.transform.position = enemy.transform.position + Vector3.Scale(enemy.transform.forward, new Vector3(1f, 0f, 1f)).normalized * 3f - Vector3.up;
            float before = player.playerHealth.Health;
            for (int i = 0; i < 30 && ai.gun.currentAmmo == 0; i++)
                DamageTests.host.Execute("wait 0.1");
            int reloaded = ai.gun.currentAmmo;
            DamageTests.host.Execute("wait 0.1");
            Assert.InRange(ai.gun.currentAmmo, 0, reloaded - 1);
            DamageTests.host.Execute("wait 0.2");
            Assert.True(player.playerHealth.Health < before - 3 * 5f);

            // Out of its range, then behind it within range: in range, not in sight.
            ai.enabled = false;
            player.transform.position = enemy.transform.position + Vector3.right * 20f;
            DamageTests.host.Execute("wait 0.2");
            player.transform.position = enemy.transform.position - enemy.transform.forward * 3f - Vector3.up;
            DamageTests.host.Execute("wait 0.2");
            Assert.True(sight.playerInRange);
            Assert.False(sight.playerInSight);
            // Seen in front of it, then not once a block stands between them, though he is still in its field of view.
            Vector3 flat = new Vector3(1f, 0f, 1f);
            player.transform.position = Vector3.Scale(enemy.transform.position + Vector3.Scale(enemy.transform.forward, flat).normalized * 3f, flat);
            DamageTests.host.Execute("wait 0.2");
            Assert.True(sight.playerInSight);
            new GameObject("Block").AddComponent<BoxCollider>().transform.position = (enemy.transform.position + player.transform.position) / 2f;
            player.transform.position += enemy.transform.right * 0.3f;
            DamageTests.host.Execute("wait 0.2");
            Assert.False(sight.playerInSight);

            // A player's rocket passing through it, then enough damage to kill it.
            EnemyHealth health = enemy.GetComponent<EnemyHealth>();
            GameObject rocket = new GameObject("Rocket");
            rocket.tag = Constants.PlayerBullet;
            rocket.AddComponent<SphereCollider>().radius = 0.1f;
            rocket.transform.position = enemy.transform.position;
            DamageTests.host.Execute("wait 0.1");
            // It is inside both of the enemy's triggers, its range and its body: two hits.
            Assert.Equal(90f, health.Health);
            health.TakeDamage(90f);
            Assert.False(enemy.activeSelf);
        }
    }
}
