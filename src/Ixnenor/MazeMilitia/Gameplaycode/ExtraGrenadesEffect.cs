/*
 * Raises the frag grenade usage limit held by the main menu manager singleton. The value is
 * truncated to int, and nothing happens if no instance exists.
 */
using UnityEngine;
using torrelio.ui.mazemilitia;
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class ExtraGrenadesEffect : IPlayerItemEffect
    {
        public void Initialize(PlayerManager playerManager, float effectValue, float time = -1)
        {
            if (MainMenuManager.Instance)
            {
                MainMenuManager.Instance.IncreaseFragGrenadeUsageLimitBy((int)effectValue);
            }
        }
    }
}
