/*
 * Switches the player camera between FPS, third-person and top view, and picks which living player
 * a spectator watches. Each mode has a command object. Cycling runs the command for the mode at
 * _currentCameraModeIndex, and the cameraMode setter keeps that index in step. A single undo
 * command can be stored and runs at most once. The spectator list is rebuilt from GameManager's
 * living players whenever the selection moves or the next or previous target is looked up, and the
 * selection wraps at both ends. If there is no selection or no living player, the result is the
 * local player. Instance finds the manager in the scene or creates one. The restart handler is
 * hooked up two seconds after Start.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{

    public class CameraManager : MonoBehaviour
    {

        /// <summary>
        /// GotoNextCameraMode looks up the command for the mode at the current index, so every
        /// entry of _cameraModes needs a key here.
        /// </summary>
        public Dictionary<CameraMode, ICommand> cameraModeChangeCommands = new Dictionary<CameraMode, ICommand>
        {
            { CameraMode.FPS, new FPSCameraModeCommand() },
            { CameraMode.ThirdPerson, new TPSCameraModeCommand() },
            { CameraMode.TopView, new TopViewCameraModeCommand() }
        };

        //Camera Element
        Texture2D bleederImage;

        public TopViewCameraFollow playerCamera2D;

        [SerializeField]
        private CameraMode _cameraMode;


        public float orthographicSizeOf2DCam = 18;

        private int _currentCameraModeIndex;

        public static CameraManager _instance;
        /// <summary>
        /// When false, GotoNextCameraMode does not advance but still runs the current mode's
        /// command again.
        /// </summary>
        private bool _canChangeView;

        /// <summary>
        /// Held until UndoCameraMode runs it once and clears it.
        /// </summary>
        private ICommand undoCommand;



        //Spectator

        private int _spectatorTargetIndex;
        /// <summary>
        /// Its order sets the cycle: FPS, then ThirdPerson, then TopView, then back to FPS.
        /// </summary>
        private List<CameraMode> _cameraModes;


        /// <summary>
        /// Holds only living players. It is refilled on each navigation or lookup, except in
        /// GetSpectatorTarget, which reads it as it stands.
        /// </summary>
        private List<PlayerManager> _spectatorTargetList;

        public CameraManager()
        {
            _canChangeView = true;
            List<CameraMode> cameraModes = new List<CameraMode>();
            cameraModes.Add(CameraMode.FPS);
            cameraModes.Add(CameraMode.ThirdPerson);
            cameraModes.Add(CameraMode.TopView);
            _cameraModes = cameraModes;
            // -1 means no spectator target is chosen, so lookups fall back to the local player.
            _spectatorTargetIndex = -1;
            _spectatorTargetList = new List<PlayerManager>();
        }
        public CameraMode cameraMode
        {
            get
            {
                return _cameraMode;
            }

            set
            {
                _cameraMode = value;
                // Re-syncing the index makes the next cycle start from the mode just set.
                _currentCameraModeIndex = _cameraModes.IndexOf(_cameraMode);
            }
        }
        public static CameraManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<CameraManager>();
                }
                // Unity's bool conversion treats a destroyed component as false. If none is found,
                // a new "CameraManager" object with this component is created, so the getter does
                // not hand back null.
                return _instance ? _instance : (_instance = new GameObject("CameraManager").AddComponent<CameraManager>()); ;
            }

            set
            {
                _instance = value;
            }
        }


        /// <summary>
        /// Drops the spectator selection so the camera goes back to the local player. It runs on
        /// GameManager.gameRestart once Start has subscribed.
        /// </summary>
        public void OnGameRestart()
        {
            _spectatorTargetIndex = -1;
            _spectatorTargetList.Clear();

        }

        public void OnLocalPlayerSpawned()
        {
            OnGameRestart();
        }

        public void OnLandmineVisibilityChanged(bool landmineVisible)
        {
            if (playerCamera2D != null)
            {
                if (landmineVisible)
                    playerCamera2D.AddLayerMaskToCamera("Landmine");
                else
                    playerCamera2D.RemoveLayerMaskFromCamera("Landmine");
            }
        }

        public void OnCameraModeChangeAbilityChanged(bool canchange)
        {
            _canChangeView = canchange;
        }

        public void GotoPreviousSpectatorTarget()
        {
            // Stepping back from the first entry wraps to the last. With three living players,
            // index 0 becomes -1, which becomes 2.
            _spectatorTargetIndex = GetSpectatorCameraTargetPlayerIndex(_spectatorTargetIndex - 1);
        }

        public void GotoNextSpectatorTarget()
        {
            _spectatorTargetIndex = GetSpectatorCameraTargetPlayerIndex(_spectatorTargetIndex + 1);
        }

        public PlayerManager GetLastSpectatorTarget()
        {
            // Only peeks: the list is refreshed, but _spectatorTargetIndex is left unchanged.
            int index = GetSpectatorCameraTargetPlayerIndex(_spectatorTargetIndex - 1);
            if (index == -1)
            {
                return GameManager.Instance.LocalPlayer;
            }
            return _spectatorTargetList[index];
        }

        /// <summary>
        /// Reads the cached list without refreshing it. An index past the end of a list rebuilt
        /// shorter wraps to the first entry.
        /// </summary>
        public PlayerManager GetSpectatorTarget()
        {
            if (_spectatorTargetIndex == -1 || _spectatorTargetList.Count == 0)
            {
                return GameManager.Instance.LocalPlayer;
            }
            // If the list changed after the index was chosen, the index is wrapped. Index 4 with 3
            // entries reads entry 0.
            return _spectatorTargetList[GetCorrectSpectatorTargetIndex(_spectatorTargetIndex, _spectatorTargetList.Count)];
        }

        public PlayerManager GetNextSpectatorTarget()
        {
            // Like GetLastSpectatorTarget, it refreshes the list but does not move the selection.
            int nextIndex = GetSpectatorCameraTargetPlayerIndex(_spectatorTargetIndex + 1);
            if (nextIndex == -1)
            {
                return GameManager.Instance.LocalPlayer;
            }
            return _spectatorTargetList[nextIndex];
        }



        public void GotoNextCameraMode()
        {
            if (_canChangeView)
            {
                // From TopView (index 2) the index goes to 3, which wraps to 0, so the FPS command
                // runs.
                _currentCameraModeIndex++;
                if (_currentCameraModeIndex >= _cameraModes.Count)
                {
                    _currentCameraModeIndex = 0;
                }
            }
            cameraModeChangeCommands[_cameraModes[_currentCameraModeIndex]].Execute();

        }


        public CameraMode GetNextPossibleCameraMode(CameraMode currentCameraMode)
        {
            // A mode missing from the list gives IndexOf -1. The increment turns that into 0, so
            // FPS is returned.
            int currentCameraModeIndex = _cameraModes.IndexOf(currentCameraMode);
            currentCameraModeIndex++;
            if (currentCameraModeIndex >= _cameraModes.Count)
            {
                currentCameraModeIndex = 0;
            }
            return _cameraModes[currentCameraModeIndex];
        }

        public CameraMode GetNextPossibleCameraModeFromCurrentMode()
        {
            // Uses the stored index instead of the live mode, so it relies on the cameraMode
            // setter having kept them in step.
            int nextCameraModeIndex = _currentCameraModeIndex;
            nextCameraModeIndex++;
            if (nextCameraModeIndex >= _cameraModes.Count)
            {
                nextCameraModeIndex = 0;
            }
            return _cameraModes[nextCameraModeIndex];
        }

        public void SetUndoCommand(ICommand command)
        {
            undoCommand = command;

        }
        public void UndoCameraMode()
        {
            if (undoCommand != null)
            {
                undoCommand.Execute();
                undoCommand = null;
            }
        }


        #region Spectator Camera
        private int GetSpectatorCameraTargetPlayerIndex(int selectedIndex)
        {
            UpdateSpectatorTargetList();
            return GetCorrectSpectatorTargetIndex(selectedIndex, _spectatorTargetList.Count);
        }

        /// <summary>
        /// An empty list gives -1. A negative index wraps to the last entry. An index past the end,
        /// or any index when only one entry exists, gives 0. With a count of 3: -1 gives 2, 3 gives
        /// 0, and 1 stays 1.
        /// </summary>
        private int GetCorrectSpectatorTargetIndex(int selectedIndex, int spectatorTargetListCount)
        {
            if (spectatorTargetListCount == 0)
            {
                return -1;
            }
            if (selectedIndex < 0)
            {
                selectedIndex = spectatorTargetListCount - 1;
            }
            if (selectedIndex > (spectatorTargetListCount - 1) || spectatorTargetListCount == 1)
            {
                return 0;
            }
            return selectedIndex;
        }

        private void UpdateSpectatorTargetList()
        {
            // Without a game manager the list keeps its previous contents.
            if (GameManager.Instance != null)
            {
                _spectatorTargetList.Clear();
                for (int i = 0; i < GameManager.Instance.playerList.Count; i++)
                {
                    var eachPlayer = GameManager.Instance.playerList.ElementAt(i).Value;
                    if (eachPlayer.IsAlive())
                    {
                        // Players are added in the collection's enumeration order, so indexes can
                        // change when players die or respawn.
                        _spectatorTargetList.Add(eachPlayer);
                    }
                }
            }
        }
        #endregion

        #region Event Subscription

        void Awake()
        {
            // Reading Instance runs the find-or-create lookup, so this assignment happens only if
            // that lookup returns null.
            if (Instance == null)
            {
                Instance = this;
            }
        }
        IEnumerator Start()
        {
            // A gameRestart raised during the first two seconds is not handled here.
            yield return new WaitForSeconds(2);
            GameManager.gameRestart += OnGameRestart;
        }

        void OnDestroy()
        {
            // Removes the handler so the static event stops calling into a destroyed manager.
            GameManager.gameRestart -= OnGameRestart;
        }
        #endregion
    }

}
