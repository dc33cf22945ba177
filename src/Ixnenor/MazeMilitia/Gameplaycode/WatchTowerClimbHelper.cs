/*
 * When an object tagged Player enters this trigger, fades the screen out and back in and moves
 * that object to the up or down point, chosen by climbingUp. If the chosen point is null, nothing
 * happens.
 */
using torrelio.ui.mazemilitia;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class WatchTowerClimbHelper : MonoBehaviour
    {
        public Transform climbUpTeleportPoint;
        public Transform climbDownTeleportPoint;

        public bool climbingUp;

        private void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("Player"))
            {
                if (climbingUp)
                {
                    if (climbUpTeleportPoint != null)
                    {
                        // The move happens only when the fader calls this delegate, not when the
                        // trigger fires.
                        ScreenFader.Instance.StartFadeInOut(0.5f, 0.5f, null, delegate
                        {
                            other.transform.position = climbUpTeleportPoint.position;
                        });
                    }
                }
                else
                {
                    if (climbDownTeleportPoint != null)
                    {
                        ScreenFader.Instance.StartFadeInOut(0.5f, 0.5f, null, delegate
                        {
                            other.transform.position = climbDownTeleportPoint.position;
                        });
                    }
                }
            }
        }
    }
}
