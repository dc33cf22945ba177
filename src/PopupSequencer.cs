/*
 * Holds the configured popups in Sequences and the queued names in popups, and opens the queued
 * popup with the lowest sequenceNo. GetPopupOfName resolves a name against Sequences.
 * OpenPopupInSequence picks the winner, then, in a callback passed to InvokeAction, activates its
 * panel and removes its name from the queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Ixnenor.MazeMilitia.Gameplaycode;

public class PopupSequencer : MonoBehaviour
{
    public List<PopupDetails> Sequences = new List<PopupDetails>();
    public List<string> popups = new List<string>();
    [Serializable]
    public struct PopupDetails : IEquatable<PopupDetails>
    {

        public string popupName;
        public int sequenceNo;
        public GameObject popupPanel;

        /// <summary>
        /// Equality looks only at popupName, which lets List.IndexOf find an entry from a name
        /// alone; a null or empty name in other never matches.
        /// </summary>
        public bool Equals(PopupDetails other)
        {
            return !string.IsNullOrEmpty(other.popupName) && other.popupName == this.popupName;
        }
    }

    public PopupDetails GetPopupOfName(string name)
    {
        PopupDetails findPopup = new PopupDetails();
        findPopup.popupName = name;
        int index = Sequences.IndexOf(findPopup);
        if (index != -1)
            return Sequences[index];
        else
            return default(PopupDetails);
    }

    public void OpenPopupInSequence()
    {
        if (popups.Count > 0)
        {
            PopupDetails popup = new PopupDetails();
            int sequenceLowest = int.MaxValue;
            for (int i = 0; i < popups.Count; i++)
            {
                PopupDetails queued = GetPopupOfName(popups[i]);
                // Strict less-than keeps the earlier queued name on a tie. Names missing from
                // Sequences come back as default with a null name and are skipped. Example: with
                // queue B(3), A(1), A is chosen.
                if (queued.sequenceNo < sequenceLowest && !string.IsNullOrEmpty(queued.popupName))
                {
                    sequenceLowest = queued.sequenceNo;
                    popup = queued;
                }
            }

            if (!string.IsNullOrEmpty(popup.popupName))
            {
                this.InvokeAction(() =>
                {
                    popup.popupPanel.SetActive(true);
                    popups.Remove(popup.popupName);
                }, 0.5f);
            }
        }
    }
}
