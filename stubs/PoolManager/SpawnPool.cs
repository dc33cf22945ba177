// Stand-in for the PoolManager plug-in (PathologicalGames): a pool spawns a prefab by cloning it or by waking one of
// its despawned clones, and despawns by putting the clone to sleep for the next spawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    /// <summary>One prefab of a pool and the clones made from it.</summary>
    [Serializable]
    public class PrefabPool
    {
        public Transform prefab;

        [NonSerialized] internal List<Transform> spawned = new List<Transform>();
        [NonSerialized] internal List<Transform> despawned = new List<Transform>();

        public PrefabPool() { }

        public PrefabPool(Transform prefab) { this.prefab = prefab; }
    }

    /// <summary>
    /// A pool in the scene. Its name is poolName, or the name of its object when poolName is empty. The prefabs it
    /// knows by name (for Spawn(string, ...)) are those in _perPrefabPoolOptions, as a scene sets them; a prefab
    /// spawned by reference joins the list the first time.
    /// </summary>
    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();

        void Awake()
        {
            if (string.IsNullOrEmpty(poolName)) poolName = gameObject.name;
            PoolManager.Pools[poolName] = this;
        }

        void OnDestroy()
        {
            if (PoolManager.Pools.TryGetValue(poolName, out SpawnPool registered) && ReferenceEquals(registered, this))
                PoolManager.Pools.Remove(poolName);
        }

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            if (prefab == null)
            {
                Debug.LogError("SpawnPool " + poolName + ": the prefab to spawn is null.");
                return null;
            }
            PrefabPool pool = _perPrefabPoolOptions.Find(p => p != null && p.prefab == prefab);
            if (pool == null)
            {
                pool = new PrefabPool(prefab);
                _perPrefabPoolOptions.Add(pool);
            }
            return Take(pool, pos, rot);
        }

        public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
        {
            return Spawn(prefab == null ? null : prefab.transform, pos, rot);
        }

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
        {
            PrefabPool pool = _perPrefabPoolOptions.Find(p => p != null && p.prefab != null && p.prefab.name == prefabName);
            if (pool == null)
            {
                Debug.LogError("SpawnPool " + poolName + ": no prefab named '" + prefabName + "' in this pool.");
                return null;
            }
            return Take(pool, pos, rot);
        }

        public void Despawn(Transform instance)
        {
            PrefabPool pool = _perPrefabPoolOptions.Find(p => p != null && p.spawned.Contains(instance));
            if (pool == null)
            {
                Debug.LogError("SpawnPool " + poolName + ": " + (instance == null ? "null" : instance.name) + " was not spawned by this pool or is already despawned.");
                return;
            }
            pool.spawned.Remove(instance);
            if (instance == null) return;
            pool.despawned.Add(instance);
            instance.gameObject.SetActive(false);
            if (instance.parent != transform) instance.SetParent(transform, true);
        }

        /// <summary>Wakes a despawned clone at the place given, or clones the prefab there when none is left.</summary>
        Transform Take(PrefabPool pool, Vector3 pos, Quaternion rot)
        {
            pool.spawned.RemoveAll(t => t == null);
            pool.despawned.RemoveAll(t => t == null);
            Transform instance;
            if (pool.despawned.Count > 0)
            {
                instance = pool.despawned[0];
                pool.despawned.RemoveAt(0);
                instance.position = pos;
                instance.rotation = rot;
                instance.gameObject.SetActive(true);
            }
            else
            {
                instance = Instantiate(pool.prefab, pos, rot, transform);
                instance.name = pool.prefab.name + (pool.spawned.Count + pool.despawned.Count + 1).ToString("000");
                instance.gameObject.SetActive(true);
            }
            pool.spawned.Add(instance);
            return instance;
        }
    }
}
