/*
 * Handles a popup of request entries: closing animates it shut, and disabling it destroys the
 * entries and clears the name lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.ixnenor.mazemilitia
{
    public class LANJoinPopupPanel : MonoBehaviour {
        public Transform content;
        public GameObject InvitedFriendPrefab;
        public List<string> requestedAppid = new List<string>();
        List<GameObject> currentRequestList = new List<GameObject>();
        List<string> ulist = new List<string>();

        private void OnDisable()
        {
            // The FBAppRequestReader name lists are cleared along with the local ones.
            ulist.Clear();
            FBAppRequestReader.Instance.roomnameList.Clear();
            FBAppRequestReader.Instance.usernameList.Clear();
            for (int i = 0; i < currentRequestList.Count; i++)
            {
                Destroy(currentRequestList[i].gameObject);
            }
            currentRequestList.Clear();
        }

     
        public void OnBakeButtonPressed()
        {
            // Scales the first child to half size over 0.2 seconds on an ease-in-back curve, then
            // deactivates the panel, which runs OnDisable.
            LeanTween.scale(gameObject.transform.GetChild(0).gameObject, 0.5f * Ixnenor.MazeMilitia.Gameplaycode.Constants.vector3One, 0.2f).setEase(LeanTweenType.easeInBack).setOnComplete(()=> {
                gameObject.SetActive(false);
            });
        }
    }
}
