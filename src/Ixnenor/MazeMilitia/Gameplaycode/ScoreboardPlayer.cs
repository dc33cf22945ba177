using UnityEngine;
using UnityEngine.UI;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A player's row on the scoreboard: the local player's border, the medal of the first three,
    /// and the player's rank, name, deaths, kills, headshots and award counts.
    /// </summary>
    public class ScoreboardPlayer : MonoBehaviour
    {
        public Image border;
        public Image first;
        public Image second;
        public Image third;

        public Text rankText;
        public Text playerNameText;
        public Text deathText;
        public Text killsText;
        public Text headShotText;
        public Text grenadeKill;
        public Text remoterKill;
        public Text longShot;
        public Text revenge;
        public Text meleeKill;
        public Text survivor;
        public Text doubleKill;
        public Text tripleKill;
        public Text multiKill;
        public Text ultraKill;
        public Text killingSpree;
        public Text bloodThirsty;
        public Text rampage;
        public Text dominating;
        public Text unstoppable;
        public Text godLike;
    }
}
