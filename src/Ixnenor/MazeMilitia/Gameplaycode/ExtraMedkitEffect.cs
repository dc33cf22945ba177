/*
 * Adds the item value, truncated to int (2.9 adds 2), to the medkit usage limit on the data
 * manager singleton, skipping when no instance exists.
 */
using UnityEngine;
using torrelio.ui.mazemilitia;
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class ExtraMedkitEffect : IPlayerItemEffect
    {
        public void Initialize(PlayerManager playerManager, float effectValue, float time = -1)
        {
            if (DataManager.Instance)
            {
               DataManager.Instance.medKitUsageLimit += (int)effectValue;
            }
        }
    }
}
