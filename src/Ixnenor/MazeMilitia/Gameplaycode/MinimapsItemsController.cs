/*
 * Shows or hides a player's minimap marker by its distance to the local player, checked every
 * checkInterval seconds. Start waits 2 seconds, subscribes to game events and starts the polling
 * coroutine. OnDestroy unsubscribes and stops it. Each check shows the marker only when a local
 * player exists, is within AllowedDistance and this player is not hidden; otherwise it hides the
 * marker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode {
	public class MinimapsItemsController : MonoBehaviour {

		#region Variables
		public Transform myTransform;
		public float checkInterval = 1f;

		[SerializeField]
		private float _allowedDistance = 10f;

		/// <summary>
		/// The setter keeps the squared cache in step: 10 stores 100. A value set in the inspector
		/// goes straight into the field, bypassing this setter, so Awake squares it too.
		/// </summary>
		public float AllowedDistance {
			get { return _allowedDistance; }
			set {
				_allowedDistance = value;
				_sqrAllowedDistance = _allowedDistance * _allowedDistance;
			}
		}

		[SerializeField]
		private PlayerManager _playerManager;

		private float _sqrAllowedDistance;
		private IEnumerator _showItemsOnMinimap;
		#endregion Variables

		#region PlayerManagerEventListners
		public void OnPlayerDied() {
		}
		#endregion PlayerManagerEventListners

		#region GameManagerEventListners
		public void OnGameRestart() {
		}
		#endregion GameManagerEventListners

		#region OtherEvents
		public void OnPlayerRespawn() {
			OnGameRestart();
		}

		private void OnCameraModeChanged() {
		}
		#endregion OtherEvents

		#region MonobehaviourCallbacks
		public void StartShowItemsOnMinimap() {
			// The handle is stored so StopShowItemsOnMinimap can stop this run.
			_showItemsOnMinimap = ShowItemsOnMinimap();
			StartCoroutine( _showItemsOnMinimap );
		}

		public void StopShowItemsOnMinimap() {
			if(_showItemsOnMinimap != null) {
				StopCoroutine( _showItemsOnMinimap );
				_showItemsOnMinimap = null;
			}
		}

		private void EnableMinimapItemController() {
			enabled = true;
			StartShowItemsOnMinimap();
		}

		private void DisableMinimapItemController() {
			StopShowItemsOnMinimap();
			enabled = false;
		}

		private void Awake() {
			myTransform = transform;
			_sqrAllowedDistance = AllowedDistance * AllowedDistance;
		}

		private IEnumerator Start() {
			yield return new WaitForSeconds( 2.0f );

			GameManager.gameRestart += OnGameRestart;
			GameManager.cameraModeChanged += OnCameraModeChanged;
			EnableMinimapItemController();
		}

		private void OnDestroy() {
			GameManager.gameRestart -= OnGameRestart;
			GameManager.cameraModeChanged -= OnCameraModeChanged;

			StopShowItemsOnMinimap();
		}
		#endregion MonobehaviourCallbacks

		#region Coroutines
		private IEnumerator ShowItemsOnMinimap() {
			// Built once from checkInterval, so a later change to the interval applies only after
			// the coroutine restarts.
			WaitForSeconds _waitforseconds = new WaitForSeconds( checkInterval );
			DebugHelper.Log( "Starting Coroutine For Minimap Item from :" + name , GetType().Name );
			while( true ) {
				// Distances are compared squared, so a player 8 away (64) against a limit of 10
				// (100) shows.
				if( GameManager.Instance != null && GameManager.Instance.LocalPlayer != null && ( myTransform.position - GameManager.Instance.LocalPlayer.myTransform.position ).GetSqrMagnitude() < _sqrAllowedDistance && !( _playerManager.isPlayerHidden ) ) {
					_playerManager.miniMapItem.enabled = true;
					_playerManager.miniMapItem.ShowItem();
				} else {
					_playerManager.miniMapItem.enabled = false;
					_playerManager.miniMapItem.HideItem();
				}
				yield return _waitforseconds;
			}
		}
		#endregion Coroutines
	}
}
