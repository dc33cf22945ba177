/*
 * Detects players inside this object's sphere trigger. Entering sets the in-range flag. Each stay
 * frame records the player's position as the last sighting, then checks the view cone and a
 * raycast for a clear line of sight. Leaving clears both flags and tells EnemyManager the enemy no
 * longer has that target. resetLastSightingPosition stands for no sighting, and EnemyAI compares
 * against it to choose between chasing and patrolling. CalculatePathLength measures a navmesh
 * route to a point.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public partial class EnemySight : MonoBehaviour
    {
        /// <summary>
        /// The full width of the cone in degrees, split around forward, so 110 allows 55 on each
        /// side.
        /// </summary>
        public float fieldOfViewAngle;
        public bool playerInSight;
        /// <summary>
        /// A single flag, so when one Player-tagged collider leaves, it is cleared even if another
        /// is still inside.
        /// </summary>
        public bool playerInRange;
        /// <summary>
        /// The first player seen stays the target until it is outside the cone during a re-check.
        /// Leaving the trigger does not clear it.
        /// </summary>
        [System.NonSerialized]
        public Transform targetPlayer;

        [SerializeField]
        private EnemyAI _ai;

        GameObject _rejectedtarget;

        private NavMeshAgent _navMeshAgent;
        private SphereCollider _playerDetectorColllider;
        public PlayerHealth playerHealth;

        private float _angle;
        private RaycastHit _hit;

        public EnemySight()
        {
            // (1000, 1000, 1000) marks "no sighting"; EnemyAI and Awake compare against it.
            resetLastSightingPosition = Vector3.one * 1000;
            fieldOfViewAngle = 110f;
            _direction = Vector3.zero;
        }

        /// <summary>
        /// The start and target points are added around the path corners, and the distances between
        /// neighbours are summed. If the agent is disabled, the path has no corners and the result
        /// is the straight-line distance: from (0,0,0) to (3,0,4) it gives 5.
        /// </summary>
        public float CalculatePathLength(Vector3 targetPosition)
        {
            NavMeshPath path = new NavMeshPath();

            // Calculate the path.
            if (_navMeshAgent.enabled)
                _navMeshAgent.CalculatePath(targetPosition, path);

            // Create an array of points which is the length of the number of corners in the path + 2.
            var allWayPoints = new Vector3[path.corners.Length + 2];

            // Add the start and end point to the array.
            allWayPoints[0] = transform.position;
            allWayPoints[allWayPoints.Length - 1] = targetPosition;

            // Add the waypoint at the corner.
            for (int cornerPointIndexInArray = 0; cornerPointIndexInArray < path.corners.Length; cornerPointIndexInArray++)
            {
                allWayPoints[cornerPointIndexInArray + 1] = path.corners[cornerPointIndexInArray];
            }

            // Store the pathLength.
            float pathLength = 0;

            //Loop over the array.
            for (int cornerPointIndex = 0; cornerPointIndex < allWayPoints.Length - 1; cornerPointIndex++)
            {
                // Add the distance between this index and the next index.
                pathLength += Vector3.Distance(allWayPoints[cornerPointIndex], allWayPoints[cornerPointIndex + 1]);
            }

            // Return the total length.
            return pathLength;
        }
        void Awake()
        {
            _navMeshAgent = GetComponent<NavMeshAgent>();
            _playerDetectorColllider = GetComponent<SphereCollider>();

            // Both start at the reset value, so EnemyAI begins in Patrolling.
            personalLastSighting = resetLastSightingPosition;
            _previousSighting = resetLastSightingPosition;
        }


        void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.tag == "Player")
            {
                playerInRange = true;
            }
        }

        void OnTriggerStay(Collider other)
        {
            if (other.CompareTag("Player"))
            {
                // This is written for any Player collider inside the sphere, visible or not. A
                // hidden player in range is therefore still chased.
                personalLastSighting = other.transform.position;
                // The angle and ray are tested again only when the player is not yet in sight or
                // has moved. A visible player standing still keeps the earlier result.
                if (!playerInSight || _previousPositionOfTarget != personalLastSighting)
                {
                    _direction = other.transform.position - this.transform.position;

                    _angle = Vector3.Angle(_direction, this.transform.forward);

                    if (_angle < fieldOfViewAngle * 0.5f)
                    {
                        // The ray length is the detector sphere's radius. The first hit must be a
                        // Player, so any collider in between blocks sight and clears it.
                        playerInSight = false;
                        // The ray starts at this object's position; for a player further off than
                        // the radius it can miss and leave sight cleared.
                        if (Physics.Raycast(this.transform.position, _direction.normalized, out _hit, _playerDetectorColllider.radius))
                        {
                            if (_hit.collider.CompareTag("Player"))
                            {
                                playerInSight = true;
                                // A second player seen while a target is set does not replace it.
                                if (targetPlayer == null)
                                {
                                    targetPlayer = other.transform;
                                    playerHealth = targetPlayer.GetComponent<PlayerHealth>();
                                }

                            }
                        }
                    }
                    else
                    {
                        // Outside the cone the target is cleared, so the next visible player can
                        // become the target.
                        playerInSight = false;
                        targetPlayer = null;
                        playerHealth = null;
                    }

                    _previousPositionOfTarget = personalLastSighting;

                }

            }
        }

        void OnTriggerExit(Collider other)
        {
            if (other.CompareTag("Player"))
            {
                playerInRange = false;
                playerInSight = false;
                // Passes the PlayerHealth of the collider that left, together with the serialized
                // _ai reference.
                EnemyManager.Instance.DeregisterEnemyWithTargetPlayer(other.GetComponent<PlayerHealth>(), _ai);
            }
        }
    }

}
