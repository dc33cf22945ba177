using UnityEngine;

namespace torrelio.ui.mazemilitia
{
    public partial class GlobalRank
    {
        public Color redColor = Color.red;         // A rank that went down.
        public Color greenColor = Color.green;     // A rank that went up.
    }
}
