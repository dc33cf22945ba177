/*
 * Melee damage zone: while setOn is true, each physics step a collider stays inside deals
 * time-scaled damage and starts a particle effect plus the sawimpact sound. Roots tagged Player or
 * Enemy get the blood effect and other objects get the particles effect. Damage goes by
 * SendMessage to the hit root, credited to owner. Turning setOn off, or any collider leaving,
 * zeroes both effects and stops the sound.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class triggerdamage : MonoBehaviour
    {
        /// <summary>
        /// Damage per second of contact: each stay call deals damage * Time.deltaTime, so with a
        /// 0.02 s step the default 5 gives 0.1 per call.
        /// </summary>
        public float damage = 5f;

        public Transform particles;
        public Transform bloodparticles;

        private AnimationCurve curve;
        public bool setOn;
        public GameObject owner;

        private PlayerHealth playerHealth;

        /// <summary>
        /// Root of the last Player or Enemy hit, so PlayerHealth is looked up again only when a
        /// different body touches.
        /// </summary>
        private Transform lastRoot;

        // Use this for initialization
        private void Start()
        {
            // Every emission rate below is its multiplier scaled by this curve, rising from 0.1x
            // to 1x over the first three quarters of the system's duration, so a multiplier of 8
            // ramps from 0.8 to 8.
            curve = new AnimationCurve();
            curve.AddKey(0.0f, 0.1f);
            curve.AddKey(0.75f, 1.0f);

            // Silences any sawimpact sound still playing when this object starts.
            AudioManager.Instance.StopAudio("sawimpact");
        }

        // Update is called once per frame
        private void Update()
        {
            // When switched off, both effects are zeroed and the sound stopped every frame, even
            // while nothing is touching the trigger.
            if (!setOn)
            {
                AudioManager.Instance.StopAudio("sawimpact");

                var myParticleSystem = particles.GetComponentsInChildren<ParticleSystem>();
                foreach (var system in myParticleSystem)
                {
                    var emission = system.emission;

                    emission.rate = new ParticleSystem.MinMaxCurve(0f, curve);
                }

                var bloodparticleSystem = bloodparticles.GetComponentsInChildren<ParticleSystem>();
                foreach (var system in bloodparticleSystem)
                {
                    var emission = system.emission;

                    emission.rate = new ParticleSystem.MinMaxCurve(0f, curve);
                }
            }
        }

        private void OnTriggerStay(Collider other)
        {
            if (setOn)
            {
                var isApplyDamage = true;

                // Tags are read on the root, so a hit on any child collider counts as hitting the
                // whole character.
                if (other.transform.root.CompareTag("Player") || other.transform.root.CompareTag("Enemy"))
                {
                    //get id
                    var accessoryId = AccessoryInformation.GetAccesoryNo(other.transform.tag);

                    //check if this accessory can damage
                    if (!AccessoryInformation.IsDamageApplicable((int) accessoryId))
                    {
                        // The accessory comes from the collider's own tag, not its root's; a
                        // non-damaging accessory still shows blood and plays the sound but deals
                        // no damage.
                        isApplyDamage = false;
                    }

                    if (other.transform.root != lastRoot)
                    {
                        playerHealth = other.transform.root.GetComponent<PlayerHealth>();
                        lastRoot = other.transform.root;
                    }

                    var bloodsystems = bloodparticles.GetComponentsInChildren<ParticleSystem>();
                    foreach (var system in bloodsystems)
                    {
                        var emission = system.emission;

                        emission.rate = new ParticleSystem.MinMaxCurve(8f, curve);
                    }

                    AudioManager.Instance.PlaySFXIfNotPlaying("sawimpact", null, 100f);

                    if (isApplyDamage)
                    {
                        // DontRequireReceiver lets a root without a Damage handler be skipped
                        // without an error.
                        other.transform.root.SendMessage("Damage", new DamageParameters
                        {
                            damage = damage * Time.deltaTime,
                            originalSource = owner.transform,
                            damageType = DamageParameters.DamageType.melee
                        }, SendMessageOptions.DontRequireReceiver);
                    }
                }
                else
                {
                    // Other objects get the particles effect at multiplier 20, against 8 for
                    // blood, and always take damage because no accessory check applies.
                    var mysystems = particles.GetComponentsInChildren<ParticleSystem>();
                    foreach (var system in mysystems)
                    {
                        var emission = system.emission;

                        emission.rate = new ParticleSystem.MinMaxCurve(20f, curve);
                    }

                    AudioManager.Instance.PlaySFXIfNotPlaying("sawimpact", null, 100f);

                    other.transform.root.SendMessage("Damage", new DamageParameters
                    {
                        damage = damage * Time.deltaTime,
                        originalSource = owner.transform,
                        damageType = DamageParameters.DamageType.melee
                    }, SendMessageOptions.DontRequireReceiver);
                }
            }
            else
            {
                var myParticleSystems = particles.GetComponentsInChildren<ParticleSystem>();
                foreach (var system in myParticleSystems)
                {
                    var emission = system.emission;

                    emission.rate = new ParticleSystem.MinMaxCurve(0f, curve);
                }

                var bloodparticleSystem = bloodparticles.GetComponentsInChildren<ParticleSystem>();
                foreach (var system in bloodparticleSystem)
                {
                    var emission = system.emission;

                    emission.rate = new ParticleSystem.MinMaxCurve(0f, curve);
                }

                AudioManager.Instance.StopAudio("sawimpact");
            }
        }

        /// <summary>
        /// Runs for any collider leaving, whatever setOn is, so effects stop even if another
        /// collider is still inside; its next stay call turns them back on.
        /// </summary>
        private void OnTriggerExit(Collider other)
        {
            var myParticleSystems = particles.GetComponentsInChildren<ParticleSystem>();
            foreach (var system in myParticleSystems)
            {
                var emission = system.emission;

                emission.rate = new ParticleSystem.MinMaxCurve(0f, curve);
            }

            var bloodparticleSystem = bloodparticles.GetComponentsInChildren<ParticleSystem>();
            foreach (var system in bloodparticleSystem)
            {
                var emission = system.emission;

                emission.rate = new ParticleSystem.MinMaxCurve(0f, curve);
            }

            AudioManager.Instance.StopAudio("sawimpact");
        }
    }
}
