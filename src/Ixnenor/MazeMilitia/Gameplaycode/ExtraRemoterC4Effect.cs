/*
 * Raises the remoter usage limit on the main menu manager singleton by the item value cast to int;
 * without an instance the item has no effect.
 */
using UnityEngine;
using torrelio.ui.mazemilitia;
using com.primetoxinz.logger;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class ExtraRemoterC4Effect : IPlayerItemEffect
    {
        public void Initialize(PlayerManager playerManager, float effectValue, float time = -1)
        {
            if (MainMenuManager.Instance)
            {
                MainMenuManager.Instance.IncreaseRemoterUsageLimitBy((int)effectValue);
            }
        }
    }
}
