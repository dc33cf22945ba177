// Stand-in for the PoolManager plug-in (PathologicalGames): the pools of the running scenes, by name.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        /// <summary>Every awake SpawnPool under its pool name; a pool adds itself in Awake and leaves in OnDestroy.</summary>
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();

        static PoolManager()
        {
            Engine.Resetting += () => Pools.Clear();
        }
    }
}
