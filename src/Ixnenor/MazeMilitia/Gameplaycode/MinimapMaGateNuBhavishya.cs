/*
 * Once, on Awake, removes the bl_MiniMapItem from this object when game-mode parameters say the
 * player cannot open gates, then destroys this component.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode {
	public class MinimapMaGateNuBhavishya : MonoBehaviour {
		
		#region Monoccznmxnzlm
		private void Awake() {
			GateNubhavishyaNakkiKaro();
		}

		private void GateNubhavishyaNakkiKaro() {
			if( !( new GameModePlayerAbilityParameters().CanPlayerOpenGate() ) ) {
				bl_MiniMapItem itemcontroller = GetComponent<bl_MiniMapItem>();
				if( itemcontroller ) {
					Destroy( itemcontroller );
				}
			}
			Destroy( this );
		}
		#endregion Monoccznmxnzlm

	}
}
