/*
 * Spawns pooled sprite prefabs around a set position, with a random offset, scale, velocity and
 * spin for each. Start builds a looping ManlyTimer whose elapsed event spawns one particle, and
 * Update advances that timer. OnEnable spawns a burst whose random size lies between startSpawnMin
 * and startSpawnMax. Every particle is fetched from ResourcePool and given a DestroyAfterTime
 * component if it lacks one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AssemblyCSharp
{
	[Serializable]
	public class SpriteParticleSystem
	{
	    public List<GameObject> particlePrefabs;
        public int startSpawnMin;
        public int startSpawnMax;
        public int maxParticles;
        public bool showParticlesInHierarchy;
        public float spawnTime;
        protected ManlyTimer spawnTimer;
        protected List<SpriteRenderer> activeParticles = new List<SpriteRenderer>();
        protected int currentSpawn;
        public float angularVelocityMin;
        public float angularVelocityMax;

		private int spawnCount;

        public Vector3 position = Vector3.zero;
        public Vector3 rotation = Vector3.zero;

        public Vector3 offsetMin = Vector3.zero;
        public Vector3 offsetMax = Vector3.zero;

        public Vector3 velocityMin = Vector3.zero;
        public Vector3 velocityMax = Vector3.zero;

        public float scaleMin = 1;
        public float scaleMax = 1;
		
		public SpriteParticleSystem(int maxParticles)
	    {
	        Start(maxParticles);
		}
		
        /// <summary>
        /// Runs from the constructor and again when a host calls it. The timer takes spawnTime as
        /// it stands at that moment, so later changes to spawnTime do not reach the timer. Each
        /// call also replaces the particle list.
        /// </summary>
        public void Start (int maxParticles)
        {
            this.maxParticles = maxParticles;

            spawnTimer = new ManlyTimer(spawnTime);
            spawnTimer.duration = spawnTime;
            spawnTimer.onElapsed += spawnTimeElapsed;
            spawnTimer.looping = true;
            spawnTimer.start();

            activeParticles = new List<SpriteRenderer>();
        }

        public void OnEnable()
        {
            // Lerp with a random t picks a count within the range. For example, min 2, max 6 and t
            // 0.6 give 4.4, which rounds to 4.
            int num = Mathf.RoundToInt(Mathf.Lerp(startSpawnMin, startSpawnMax, UnityEngine.Random.value));
            for (int i = 0; i < num; i++)
                spawn(position);
        }

        void spawnTimeElapsed (ManlyTimer timer)
        {
            spawn(position);
        }

        public virtual GameObject spawn(Vector3 spawnPos)
        {
            // The prefabs take turns, one spawn each.
            GameObject particle = ResourcePool.instance.Fetch(particlePrefabs[currentSpawn]);
            // With three prefabs, the index runs 0, 1, 2, 0.
            currentSpawn = (currentSpawn + 1) % particlePrefabs.Count;

            //move the particle to the spawn point
            float scale = Mathf.Lerp(scaleMin, scaleMax, UnityEngine.Random.value);
            // One random factor scales x and y alike; the two-argument Vector3 sets the z scale to
            // 0.
            particle.transform.localScale = new Vector3(scale, scale);

            // Each axis of the offset gets its own random t, so positions spread over the
            // rectangle between offsetMin and offsetMax. The z value comes from spawnPos alone.
            particle.transform.position = spawnPos + new Vector3(Mathf.Lerp(offsetMin.x, offsetMax.x, UnityEngine.Random.value), Mathf.Lerp(offsetMin.y, offsetMax.y, UnityEngine.Random.value));
            particle.transform.rotation = Quaternion.Euler(rotation);
            // Velocity and spin are applied only to prefabs that have a Rigidbody2D.
            Rigidbody2D body = particle.GetComponent<Rigidbody2D>();
            if (body != null)
            {
                body.velocity = new Vector2(Mathf.Lerp(velocityMin.x, velocityMax.x, UnityEngine.Random.value), Mathf.Lerp(velocityMin.y, velocityMax.y, UnityEngine.Random.value));
                body.angularVelocity = Mathf.Lerp(angularVelocityMin, angularVelocityMax, UnityEngine.Random.value);
            }

            //make sure the particle will be destroyed after its lifetime is up
            DestroyAfterTime destroyTimer = particle.GetComponent<DestroyAfterTime>();
            if (destroyTimer == null)
                destroyTimer = particle.AddComponent<DestroyAfterTime>();

            return particle;
        }

        virtual public void Update()
        {
            spawnTimer.Update(0.0f);
        }
    }
}
