/*
 * Drives an enemy each frame through three states, checked in priority order in Update. It shoots
 * while EnemySight reports the player visible and alive. Otherwise it chases toward the last
 * sighting while that differs from the reset position. Otherwise it patrols random waypoints under
 * EnemyManager's waypoint root. It shares state with EnemySight: it reads the sight flags and
 * position, and writes the reset position back when a chase times out, which sends it back to
 * patrol on the next frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    [RequireComponent(typeof(NavMeshAgent))]
    public partial class EnemyAI : MonoBehaviour
    {
        public delegate void EnemyKilled();
        /// <summary>
        /// Static, so one invocation list is shared by every enemy; OnEnemyKilled raises it when it
        /// is set.
        /// </summary>
        public static EnemyKilled enemyKilled;
        public Transform wayPoints;

        public float patrolSpeed = 2f;
        public float chaseSpeed = 5f;

        public float chaseWaitTime = 5f;
        public float patrolWaitTime = 1f;

        public BasicLauncherWeapon gun;
        /// <summary>
        /// Overwritten in Awake by the EnemySight on the same object.
        /// </summary>
        public EnemySight _enemySight;

        List<Transform> _patrolWayPoints = new List<Transform>();
        NavMeshAgent _navMeshAgent;
        float _chaseTimer;
        float _patrolTimer;
        int _wayPointIndex;
        PlayerHealth _playerHealth;

        public float ChaseSpeed
        {
            get
            {
                return chaseSpeed;
            }
            set
            {
                chaseSpeed = value;
                // Applies the new speed to the agent at once, so it needs Awake to have set
                // _navMeshAgent.
                _navMeshAgent.speed = chaseSpeed;
            }
        }
        public float PatrolSpeed
        {
            get
            {
                return patrolSpeed;
            }
            set
            {
                patrolSpeed = value;
                _navMeshAgent.speed = patrolSpeed;
            }
        }


        public static void OnEnemyKilled()
        {
            if (enemyKilled != null)
            {
                enemyKilled();
            }
        }
        void Shooting()
        {
            RotateTowardsPlayer(Time.deltaTime * 4);
            // Fire is called on every frame in which the player stays visible. Turning uses four
            // times the frame time as the lerp fraction, about 0.07 per frame at 60 fps.
            gun.Fire();
        }

        void Chasing()
        {
            // While chasing, the destination is reset to the last sighting every frame.
            _navMeshAgent.destination = _enemySight.personalLastSighting;
            if (!_enemySight.playerInSight)
            {
                _chaseTimer += Time.deltaTime;
                if (_chaseTimer >= chaseWaitTime)
                {
                    // After chaseWaitTime seconds without sight (5 by default, about 300 frames at
                    // 60 fps), the sighting is cleared and Update switches to Patrolling.
                    _enemySight.personalLastSighting = _enemySight.resetLastSightingPosition;
                    _chaseTimer = 0f;
                }
                // This runs only when the player is in range but hidden and the agent has reached
                // the sighting; the enemy then turns slowly to face that point.
                if (_enemySight.playerInRange && _navMeshAgent.remainingDistance <= _navMeshAgent.stoppingDistance)
                {
                    RotateTowardsPlayer(Time.deltaTime * 2);
                }
            }
            else
            {
                // Seeing the player again restarts the full wait.
                _chaseTimer = 0;
            }
        }


        void RotateTowardsPlayer(float lerpSpeed)
        {
            // Faces the last sighting, not the player's current transform; each call moves
            // lerpSpeed of the remaining angle.
            this.transform.rotation = Quaternion.Lerp(
                this.transform.rotation,
                Quaternion.LookRotation(_enemySight.personalLastSighting - this.transform.position),
                lerpSpeed);
        }

        void Patrolling()
        {

            // Waits patrolWaitTime after arriving, or while heading for the no-sighting sentinel,
            // before picking a waypoint. The int Random.Range excludes its upper bound and can
            // repeat the same waypoint.
            if (_navMeshAgent.destination == _enemySight.resetLastSightingPosition || _navMeshAgent.remainingDistance < _navMeshAgent.stoppingDistance)
            {
                _patrolTimer += Time.deltaTime;
                if (_patrolTimer >= patrolWaitTime)
                {
                    _wayPointIndex = Random.Range(0, _patrolWayPoints.Count);
                    _navMeshAgent.SetDestination(_patrolWayPoints[_wayPointIndex].position);
                    navmeshTarget = _navMeshAgent.destination;
                    _patrolTimer = 0;
                }
            }
            else
            {
                // While the agent is still travelling, the wait is cleared, so it is counted only
                // from arrival.
                _patrolTimer = 0;
            }
        }


        void Awake()
        {
            _navMeshAgent = GetComponent<NavMeshAgent>();
            _enemySight = GetComponent<EnemySight>();
        }

        void Start()
        {
            // Replaces any inspector value with the shared root from EnemyManager. At least one
            // child is needed, because indexing an empty list throws.
            wayPoints = EnemyManager.Instance.wayPoints;
            for (int i = 0; i < wayPoints.childCount; i++)
            {
                _patrolWayPoints.Add(wayPoints.GetChild(i));
            }
            _wayPointIndex = Random.Range(0, _patrolWayPoints.Count);
            _navMeshAgent.destination = _patrolWayPoints[_wayPointIndex].position;
        }

        void Update()
        {
            // The health check stops the enemy firing at a target whose health is zero.
            if (_enemySight.playerInSight && _enemySight.playerHealth != null && _enemySight.playerHealth.Health > 0f)
            {
                Shooting();
            }
            else if (_enemySight.personalLastSighting != _enemySight.resetLastSightingPosition)
            {
                Chasing();
            }
            else
            {
                Patrolling();
            }
        }
    }
}
