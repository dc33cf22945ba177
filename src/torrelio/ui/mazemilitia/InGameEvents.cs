/*
 * Shows kill-streak and special-kill banners one at a time. Each trigger adds a name to eventList
 * and asks InPlayEventEnable to show the oldest entry. While a banner is on screen, the
 * eventEnable flag turns that request into a no-op, so names wait in the list. A banner loads its
 * sprite, rotates in, holds, then slides out. ResetAnimations then restores the transforms, clears
 * the flag and shows the next queued name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
    public class InGameEvents : MonoBehaviour
    {
        public static InGameEvents Instance;
        public GameObject inGamePlayEvents;
        public Image inGamePlayEventImage;
        /// <summary>
        /// True from the start of a banner until ResetAnimations runs, which keeps two banners from
        /// animating at once.
        /// </summary>
        private bool eventEnable = false;
        private int eventKill;

        public int EventKill
        {
            get { return eventKill; }
            // Values 2 through 11 queue the matching streak name; any other value, including the 0
            // set by ResetAllValues, only stores the count. Example: setting 3 while Double Kill
            // is still animating appends Triple Kill, which shows once Double Kill ends.
            set
            {
                eventKill = value;
                switch (eventKill)
                {
                    case 2:
                        eventList.Add("Double Kill");
                        InPlayEventEnable(eventList[0]);
                        break;
                    case 3:
                        eventList.Add("Triple Kill");
                        InPlayEventEnable(eventList[0]);
                        break;
                    case 4:
                        eventList.Add("Multi Kill");
                        InPlayEventEnable(eventList[0]);
                        break;
                    case 5:
                        eventList.Add("Ultra Kill");
                        InPlayEventEnable(eventList[0]);
                        break;
                    case 6:
                        eventList.Add("Killing Spree");
                        InPlayEventEnable(eventList[0]);
                        break;
                    case 7:
                        eventList.Add("Blood Thirsty");
                        InPlayEventEnable(eventList[0]);
                        break;
                    case 8:
                        eventList.Add("Rampage");
                        InPlayEventEnable(eventList[0]);
                        break;
                    case 9:
                        eventList.Add("Dominating");
                        InPlayEventEnable(eventList[0]);
                        break;
                    case 10:
                        eventList.Add("Unstoppable");
                        InPlayEventEnable(eventList[0]);
                        break;
                    case 11:
                        eventList.Add("GodLike");
                        InPlayEventEnable(eventList[0]);
                        break;
                }
            }
        }

        /// <summary>
        /// Pending banner names in arrival order; index 0 is the next one shown.
        /// </summary>
        public List<string> eventList = new List<string>();

        /// <summary>
        /// Only the first instance to wake becomes Instance; later ones leave it unchanged.
        /// </summary>
        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }

        public void ResetAllValues()
        {
            // Leaves eventEnable as it is, so a banner already animating still finishes and its
            // ResetAnimations finds an empty list.
            eventList.Clear();
            EventKill = 0;
        }

        public void FirstBloodEventCall()
        {
            eventList.Add("First Blood");
            InPlayEventEnable(eventList[0]);
        }

        public void GrenadeKillEventCall()
        {
            eventList.Add("Grenade Kill");
            InPlayEventEnable(eventList[0]);
        }

        public void RemoterKillEventCall()
        {
            eventList.Add("Remoter Kill");
            InPlayEventEnable(eventList[0]);
        }

        public void HeadShotKillEventCall()
        {
            eventList.Add("Head Shot");
            InPlayEventEnable(eventList[0]);
        }

        public void LongShotEventCall()
        {
            eventList.Add("LongShot");
            InPlayEventEnable(eventList[0]);
        }

        public void RevengeEventCall()
        {
            eventList.Add("Revenge");
            InPlayEventEnable(eventList[0]);
        }

        public void SurvivorEventCall()
        {
            eventList.Add("Survivor");
            InPlayEventEnable(eventList[0]);
        }

        public void MeleeKilleEventCall()
        {
            eventList.Add("Melee Kill");
            InPlayEventEnable(eventList[0]);
        }

        /// <summary>
        /// Callers pass the list head, which is removed here so each name shows once.
        /// </summary>
        private void InPlayEventEnable(string _eventName)
        {
            if (!eventEnable)
            {
                eventEnable = true;
                eventList.RemoveAt(0);
                // The sprite path is UI/ plus the exact event name with its spaces, for example
                // UI/Double Kill.
                MainMenuManager.Instance.LoadSprite(inGamePlayEventImage, $"UI/{_eventName}");

                inGamePlayEventImage.transform.GetChild(0).GetComponent<Text>().text =
                    $"{_eventName.ToUpper()}";
                StartRotationAnimation();
            }
        }

        private void StartRotationAnimation()
        {
            // Rotates the container to 130 degrees over 0.5 s while the image turns to -130
            // degrees; the container is activated as the tween starts.
            LeanTween.rotateLocal(inGamePlayEvents, new Vector3(0f, 0f, 130f), 0.5f)
                .setEase(LeanTweenType.easeInSine).setOnStart(() =>
                {
                    inGamePlayEvents.SetActive(true);
                    LeanTween.rotateLocal(inGamePlayEventImage.gameObject,
                         new Vector3(0f, 0f, -130f), 0.5F).setEase(LeanTweenType.easeInSine);
                }).setOnComplete((() =>
                {
                    StartMovementAnimation();
                }));
        }

        private void StartMovementAnimation()
        {
            // Waits 1.8 s and then moves out over 0.5 s, so a banner lasts about 2.8 s from the
            // start of its rotation.
            LeanTween.moveLocal(inGamePlayEvents, new Vector3(50f, 100f, 0f), 0.5f)
                .setEase(LeanTweenType.easeOutBack).setDelay(1.8f)
                .setOnComplete((() =>
                {
                    inGamePlayEvents.SetActive(false);
                    MainMenuManager.Instance.UnloadResourceImage(inGamePlayEventImage);
                    ResetAnimations();
                }));
        }

        private void ResetAnimations()
        {
            // Puts back the angles and the (50, -50) position that the tweens changed.
            inGamePlayEvents.transform.localEulerAngles = Constants.vector3Zero;
            inGamePlayEventImage.transform.localEulerAngles = Constants.vector3Zero;
            inGamePlayEvents.transform.localPosition = new Vector3(50f, -50f, 0f);
            // Cleared before the check below; otherwise InPlayEventEnable would ignore the next
            // queued name.
            eventEnable = false;
            if (eventList.Count > 0)
            {
                InPlayEventEnable(eventList[0]);
            }
        }
    }
}
