/*
 * Turns the items the player owns into live effects. The constructor keeps the player config.
 * ConfigureItemsFunctions walks the global item catalogue and keeps the items whose id is a key in
 * the config's items dictionary. For each function entry of those items, it builds the matching
 * effect object and calls Initialize with the config's player, the entry's value and its time. The
 * effect objects are not stored: event-based ones are reached through the handlers they subscribe,
 * and the rest act once. Each call applies every effect again, adding to limits and subscriptions.
 */
using System.Collections.Generic;
using UnityEngine;
using com.primetoxinz.logger;
using torrelio.ui.mazemilitia;
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    //Manager to interact with item functions 
    public class PlayerItemsEffectManager
    {
        /// <summary>
        /// Left null when the constructor receives null. ConfigureItemsFunctions reads it without a
        /// check, so it must only be called on a manager built with a config.
        /// </summary>
        private PlayerConfig _playerConfig;
        public PlayerItemsEffectManager(PlayerConfig playerConfiguration)
        {
            if (playerConfiguration != null)
            {
                _playerConfig = playerConfiguration;
            }
        }

        /// <summary>
        /// Iterates the catalogue rather than the owned set, so effects are applied in catalogue
        /// order and owned ids absent from the catalogue are ignored.
        /// </summary>
        public void ConfigureItemsFunctions()
        {
            List<PlayerCustomizableItem> itemData = PlayerCustomizableItemsHolder.Instance.playerCustomizableItemList;
            for (int i = 0; i < itemData.Count; i++)
            {
                // Only tests ownership; the dictionary's values are not read here.
                if (_playerConfig.items.ContainsKey(itemData[i].itemId))
                {
                    ConfigureItemFunctions(itemData[i]);
                }
            }
        }

        /// <summary>
        /// An item can carry several function entries, each applied independently; an enum value
        /// without a case below is skipped.
        /// </summary>
        private void ConfigureItemFunctions(PlayerCustomizableItem itemData)
        {
            for (int j = 0; j < itemData.functions.Count; j++)
            {
                float value = itemData.functions[j].value;
                // Every effect receives time, but only the two after-kill damage effects read it,
                // as the length of the window in seconds.
                float time = itemData.functions[j].time;
                // Example: an entry of damageMinus with value 20 creates a DamageReductionEffect
                // that cuts every damage event by 20 percent, so 50 damage becomes 40.
                switch (itemData.functions[j].functions)
                {
                    case ItemFunctions.ppDamMinus:
                        new PulsePistolDamageEffect().Initialize(_playerConfig.player, value, time);
                        break;

                    case ItemFunctions.headDamMinus:
                        new HeadshotDamageEffect().Initialize(_playerConfig.player, value, time);
                        break;

                    case ItemFunctions.extraMedkit:
                        new ExtraMedkitEffect().Initialize(_playerConfig.player, value, time);
                        break;

                    case ItemFunctions.extraGrenades:
                        new ExtraGrenadesEffect().Initialize(_playerConfig.player, value, time);
                        break;

                    case ItemFunctions.healthPlus:
                        new HealthIncreaseEffect().Initialize(_playerConfig.player, value, time);
                        break;

                    case ItemFunctions.armourHealthPlus:
                        new ArmourLifeIncreaseEffect().Initialize(_playerConfig.player, value, time);
                        break;

                    case ItemFunctions.extraC4:
                        new ExtraRemoterC4Effect().Initialize(_playerConfig.player, value, time);
                        break;

                    case ItemFunctions.damageMinus:
                        new DamageReductionEffect().Initialize(_playerConfig.player, value, time);
                        break;

                    case ItemFunctions.speedPlus:
                        new SpeedIncreaseEffect().Initialize(_playerConfig.player, value, time);
                        break;

                    case ItemFunctions.headDamMinusAfterKill:
                        new HeadShotDamageEffectAfterKill().Initialize(_playerConfig.player, value, time);
                        break;

                    case ItemFunctions.healthAddPerKill:
                        new HealthIncreaseEffectAfterKill().Initialize(_playerConfig.player, value, time);
                        break;

                    case ItemFunctions.damageMinusAfterKill:
                        new DamageReductionEffectAfterKill().Initialize(_playerConfig.player, value, time);
                        break;
                }
            }
        }
    }
}
