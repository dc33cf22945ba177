using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A hitscan gun's shot: projectilecount rays from this transform along its forward, each
    /// turned off line by up to Inaccuracy (a slope), reaching Range. A ray that meets a player
    /// hands it a bullet's damage, credited to the shooter (this transform's root), through the
    /// player's "Damage" message; a ray that meets a loose rigidbody (not a player) pushes it with
    /// force.
    /// </summary>
    public class raycastfire : MonoBehaviour
    {
        public float inaccuracy = 0.02f;
        public float damage = 10f;
        public float Range = 100f;
        public float force = 500f;
        public int projectilecount = 1;

        public float Inaccuracy
        {
            get { return inaccuracy; }
            set { inaccuracy = value; }
        }

        public void fire()
        {
            for (int i = 0; i < projectilecount; i++)
            {
                Vector3 direction = transform.forward
                    + transform.right * Random.Range(-inaccuracy, inaccuracy)
                    + transform.up * Random.Range(-inaccuracy, inaccuracy);
                RaycastHit hit;
                if (!Physics.Raycast(transform.position, direction, out hit, Range))
                {
                    continue;
                }
                Rigidbody body = hit.collider.GetComponentInParent<Rigidbody>();
                if (body != null && !body.isKinematic && body.GetComponent<PlayerManager>() == null)
                {
                    body.AddForce(direction.normalized * force);
                }
                hit.collider.transform.root.SendMessage("Damage", new DamageParameters
                {
                    damage = damage,
                    originalSource = transform.root,
                    damageType = DamageParameters.DamageType.bullet,
                    detectedAccessoryNo = (int)AccessoryInformation.GetAccesoryNo(hit.collider.tag)
                }, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
