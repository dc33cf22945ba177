/*
 * Two IComparer orderings for PlayerManager lists: one ranks by kills plus wins, the other by
 * kills with a kills-to-deaths tiebreak.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class PlayerManagerOrderingClassOnPlayerProgress : IComparer<PlayerManager> {
        /// <summary>
        /// Ascending order: a player with 3 kills and 2 wins (5) sorts before one with 4 kills and
        /// 3 wins (7).
        /// </summary>
        public  int Compare(PlayerManager x, PlayerManager y){
            return (x.playerMissionProgress.NoOfKills + x.playerMissionProgress.NoOfWins).CompareTo(y.playerMissionProgress.NoOfKills + y.playerMissionProgress.NoOfWins);
        }
    }

    public class PlayerManagerOrderingClassOnKillCount : IComparer<PlayerManager>
    {
        /// <summary>
        /// The parameters are declared as (y, x), so the first argument is y and the order is
        /// descending: 5 kills sorts before 3. On equal kills, a higher kills/deaths ratio comes
        /// first, so 4/2 sorts before 4/4. If either player has zero deaths, the one with fewer
        /// deaths comes first, and two players with zero deaths compare equal.
        /// </summary>
        public  int Compare(PlayerManager y, PlayerManager x){
            int returnVal=0;
            if(x.playerMissionProgress.NoOfKills == y.playerMissionProgress.NoOfKills){
                if(x.playerMissionProgress.NoOfDeaths !=0 && y.playerMissionProgress.NoOfDeaths !=0 ){
                    returnVal = ((float)x.playerMissionProgress.NoOfKills/(float)x.playerMissionProgress.NoOfDeaths).CompareTo(((float)y.playerMissionProgress.NoOfKills/(float)y.playerMissionProgress.NoOfDeaths));
                }else if(x.playerMissionProgress.NoOfDeaths > y.playerMissionProgress.NoOfDeaths){
                    returnVal=-1;
                }else if(x.playerMissionProgress.NoOfDeaths < y.playerMissionProgress.NoOfDeaths){
                    returnVal=1;
                }else{
                    returnVal=0;
                }
            }else{
                returnVal = x.playerMissionProgress.NoOfKills.CompareTo(y.playerMissionProgress.NoOfKills);
            }
            return returnVal;
        }
    }
}
