using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public partial class EnemyAI
    {
        private Vector3 navmeshTarget;              // Where the agent was last sent.
    }
}
