/*
 * Holds the chosen maze name and pushes it into the game state. Setting MazeName stores the raw
 * value. For a non-empty value it then builds a capitalised name ending in "Maze", writes that to
 * GameManager.Instance.Mazename and calls NetworkManager.Instance.SetRoomProperties.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.ixnenor.mazemilitia
{
    public class OnlineMazeVotingPanel : Photon.PunBehaviour
    {
        [Header("VotingText")]
        public Text canyonVoteText;
        public Text forestVoteText;
        public Text desertVoteText;
        public Text industryVoteText;
        public Text snowVoteText;
        public Text militaryText;
        public Text arabicText;
        public Text warehouseText;

        public RectTransform scrollrect;

        string _mazeName;

        public string MazeName
        {
            get
            {
                return _mazeName;
            }
            set
            {
                _mazeName = value;
                if (!string.IsNullOrEmpty(_mazeName))
                {
                    string newMazeName = string.Empty;
                    // The name is lower-cased and its first letter raised, so "FOREST" becomes
                    // "ForestMaze"; a null or empty value is stored without touching GameManager
                    // or the room.
                    char[] letters = _mazeName.ToLower().ToCharArray();
                    letters[0] = char.ToUpper(letters[0]);
                    newMazeName = new string(letters) + "Maze";
                    GameManager.Instance.Mazename = newMazeName;
                    NetworkManager.Instance.SetRoomProperties();
                }
            }
        }
    }
}
