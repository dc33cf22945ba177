/*
 * Each frame, when auto aim is on and the local player is alive, scans GameManager's player list
 * and keeps the nearest candidate that passes the range and angle tests. It then turns the
 * player's heading toward that candidate at a capped rate.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Auto aim: while it is on, this device's own player turns toward the nearest living player in
    /// front of it and within range.
    /// </summary>
    public class PlayerDetector : MonoBehaviour
    {
        public bool isAutoAimEnabled = true;
        public PlayerManager player;
        public float range = 30f;
        public float aimAngle = 20f;
        public float turnSpeed = 90f;

        private void Update()
        {
            if (!isAutoAimEnabled || GameManager.Instance == null || !player.IsLocalPlayer() || !player.IsAlive())
            {
                return;
            }
            Transform target = null;
            // Starting at range means only players strictly closer than range qualify; each hit
            // lowers the bar, so the nearest one is left.
            float nearest = range;
            foreach (PlayerManager other in GameManager.Instance.playerList.Values)
            {
                if (other == player || !other.IsAlive())
                {
                    continue;
                }
                Vector3 toOther = other.myTransform.position - player.myTransform.position;
                float distance = FastImplementations.Distance(other.myTransform.position, player.myTransform.position);
                // The angle uses the full 3D offset, so height counts; an aimAngle of 20 allows 20
                // degrees on either side of forward.
                if (distance < nearest && Vector3.Angle(player.myTransform.forward, toOther) < aimAngle)
                {
                    nearest = distance;
                    target = other.myTransform;
                }
            }
            if (target != null)
            {
                Vector3 direction = target.position - player.myTransform.position;
                // Flattened so that only the heading turns; at a turnSpeed of 90 and 60 frames a
                // second, the player turns 1.5 degrees per frame.
                direction.y = 0f;
                player.myTransform.rotation = Quaternion.RotateTowards(player.myTransform.rotation, Quaternion.LookRotation(direction), turnSpeed * Time.deltaTime);
            }
        }
    }
}
