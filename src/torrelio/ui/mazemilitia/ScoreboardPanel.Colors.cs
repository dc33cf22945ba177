using UnityEngine;

namespace torrelio.ui.mazemilitia
{
    public partial class ScoreboardPanel
    {
        public Color enableXpStatus = Color.green;       // The XP text while the bonus is to be had.
        public Color disableXpStatus = Color.gray;       // The XP text once it is not.
    }
}
