/*
 * Spawns one player object per Photon player on every client and keeps three lists (player
 * managers, names, Photon players) aligned by index. Two seconds after Start, the local client
 * allocates a view ID and broadcasts SpawnOnNetwork. Each receiver creates the prefab unless that
 * Photon player is already listed. On the master client, each spawn then rebroadcasts every known
 * player so missing ones get created, after which SendPlayerNames assigns names and may trigger
 * the game start. A disconnect removes the same index from all three lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.ixnenor.mazemilitia;
using torrelio.ui.mazemilitia;
using MovementEffects;
using Photon;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
	public class PhotonPlayerInstantiation : PunBehaviour
	{
		public void LeftRoom()
		{
			Destroy(gameObject);
		}

		public void ResetAllData()
		{
			players.Clear();
			playerNames.Clear();
			photonPlayers.Clear();
		}

		private void SpawnPlayerEverywhere()
		{
			DebugHelper.Log("SpawnPlayer everywhere");
			isSpawnMessageSent = true;
			playerPrefab = NetworkManager.Instance.onlinePlayerPrefab.transform;
			photonView.RPC("SpawnOnNetwork", PhotonTargets.All, Constants.vector3Zero,
				Constants.quaternionIdentity, PhotonNetwork.AllocateViewID(), PhotonNetwork.playerName,
				PhotonNetwork.player);
		}

		[PunRPC]
		private void SpawnOnNetwork(Vector3 pos, Quaternion rot, int viewId, string playerName, PhotonPlayer photonPlayer)
		{
			DebugHelper.Log("Photon Player count : " + photonPlayers.Count);
			// Rebroadcasts from the master reach clients that already have this player, so a
			// listed PhotonPlayer returns here; without this check each resend would create
			// another copy.
			if (photonPlayer == null || photonPlayers.Contains(photonPlayer))
			{
				return;
			}

			DebugHelper.Log("Photon Player spawn needed");
			Transform playerTransform = Instantiate(playerPrefab, pos, rot);
			PhotonView view = playerTransform.GetComponent<PhotonView>();
			if (view != null)
			{
				PlayerManager player = playerTransform.GetComponent<PlayerManager>();
				// Every client sets the same sender-allocated ID on its copy, so network messages
				// for that view reach the matching object everywhere.
				view.viewID = viewId;
				// These three adds must stay together: index i names the same player in each list,
				// and later lookups depend on that.
				players.Add(player);
				playerNames.Add(playerName);
				photonPlayers.Add(photonPlayer);
				if (photonPlayer.IsLocal)
				{
					_localPlayer = player;
					// Clears the cached message targets, then rebuilds them from PunBehaviour
					// objects two seconds later, so objects spawned since the last cache are
					// found.
					PhotonNetwork.SendMonoMessageTargets = null;
					this.InvokeActionCancelOnDestroy(delegate
					{
						PhotonNetwork.CacheSendMonoMessageTargets(typeof(PunBehaviour));
					}, 2f);
				}

				Timing.RunCoroutine(SendInitiliazationMessageToAllClients().CancelWithDestroy(gameObject));
			}
		}

		public IEnumerator<float> SendInitiliazationMessageToAllClients()
		{
			DebugHelper.Log("SendInitialization Message and i am Master client : " + PhotonNetwork.isMasterClient);
			if (PhotonNetwork.isMasterClient)
			{
				DebugHelper.Log(string.Concat("Total players : ", players.Count, " ---- Total readyplayers : ",
					NetworkManager.Instance.totalReadyPlayers));
				for (int i = 0; i < players.Count; i++)
				{
					// Each player is resent with its current position and view ID. Receivers that
					// already hold that player drop it at the duplicate check, so only missing
					// players are created.
					photonView.RPC("SpawnOnNetwork", PhotonTargets.All,
						players[i].transform.position, players[i].transform.rotation, players[i].playerId.Id,
						playerNames[i], photonPlayers[i]);
					yield return Timing.WaitForSeconds(0.2f);
				}

				Timing.RunCoroutine(SendPlayerNames().CancelWithDestroy(gameObject));
			}

			yield break;
		}

		public void MasterClientBadlayo()
		{
			// Because the flag is set before SendPlayerNames starts below, that run goes on to
			// send the game start message.
			_isSentOnce = true;
			if (_localPlayer)
			{
				photonView.RPC("SpawnOnNetwork", PhotonTargets.All,
					_localPlayer.transform.position, _localPlayer.transform.rotation, _localPlayer.playerId.Id,
					playerNames[players.IndexOf(_localPlayer)], photonPlayers[players.IndexOf(_localPlayer)]);
			}

			// Names are resent only by the master client in a room, and only while rounds played
			// is below continousRoundsInQuickPlay.
			if (PhotonNetwork.inRoom && PhotonNetwork.isMasterClient &&
			    PhotonPropertiesHelper.GetNoOfRoundsPlayedProperty() <
			    DataManager.Instance.continousRoundsInQuickPlay)
			{
				Timing.RunCoroutine(SendPlayerNames().CancelWithDestroy(gameObject));
			}
		}

		private IEnumerator<float> SendPlayerNames()
		{
			yield return Timing.WaitForSeconds(2f);
			DebugHelper.Log("Sending player names to " + players.Count + " players");
			for (int i = 0; i < players.Count; i++)
			{
				// Null entries are skipped without the 0.2 second wait.
				if (players[i] != null)
				{
					DebugHelper.Log("Sending PlayerName : " + playerNames[i]);
					players[i].playerId.PlayerName = playerNames[i];
					yield return Timing.WaitForSeconds(0.2f);
				}
			}

			// A run with the flag unset only sets it. For example, after the first initialization
			// pass, the second SendPlayerNames run sends the game start message.
			if (_isSentOnce)
			{
				DebugHelper.Log(
					"Sending GameStartMessage to Players from Photon instantiation<<<<<<<<<<<<<<<<<-----------------------------------------");
				this.InvokeActionCancelOnDestroy(SendGameStartMessage, 1f);
			}

			_isSentOnce = true;
			yield break;
		}

		private void SendGameStartMessage()
		{
			GameManager.Instance.SendGameStartMessage();
		}

		public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
		{
			DebugHelper.Log("Photon Player Disconnected and in the list of players : " +
			                photonPlayers.Contains(otherPlayer));
			if (photonPlayers.Contains(otherPlayer))
			{
				// This index is also valid in players and playerNames, because all three lists are
				// kept aligned.
				int index = photonPlayers.IndexOf(otherPlayer);
				players[index].playerId.UnRegisterFromGameManager();
				players.RemoveAt(index);
				playerNames.RemoveAt(index);
				photonPlayers.Remove(otherPlayer);
			}
		}

		private void Awake()
		{
			playerPrefab = PrefabManager.Instance.GetOnlinePlayerPrefab().transform;
			// Instance holds whichever copy ran Awake most recently.
			Instance = this;
		}

		private void OnEnable()
		{
			playerNames.Clear();
			players.Clear();
			photonPlayers.Clear();
		}

		private void Start()
		{
			// The first spawn broadcast goes out two seconds after Start and is cancelled if this
			// object is destroyed first.
			this.InvokeActionCancelOnDestroy(SpawnPlayerEverywhere, 2f);
		}

		public Transform playerPrefab;
		public static PhotonPlayerInstantiation Instance;
		private PlayerManager _localPlayer;

		private readonly List<PlayerManager> players = new List<PlayerManager>();

		private readonly List<string> playerNames = new List<string>();

		private readonly List<PhotonPlayer> photonPlayers = new List<PhotonPlayer>();
		private bool isSpawnMessageSent;
		private bool _isSentOnce;
	}
}
