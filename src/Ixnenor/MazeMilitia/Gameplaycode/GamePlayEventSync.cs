/*
 * Keeps one player's counts of special kills (grenade, melee, long shot and so on) and of
 * kill-streak tiers, and passes every change to a GamePlayEventSyncMediator. Setting any public
 * count property stores the value and forwards the new total through OnEventOccured and
 * SendGameEventCount to Mediator.SendGameEventCount. Counts coming the other way arrive through
 * ReceiveGameEventCount, which writes the backing fields directly so they are not sent out again.
 * EventKillSet turns a streak length into one tier increment, and Awake registers the component
 * with the mediator. Mediator is dereferenced without a check, so it must be assigned before any
 * setter, ResetEventData or IsLocalPlayer runs.
 */
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;
using Photon.Pun;
using SmartCore;
using UnityEngine.UI;
using UI;
using Sirenix.OdinInspector;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class GamePlayEventSync : MonobehaviorBase, IGamePlayEventSyncParticipant, IPlayerParticipant
    {
        /// <summary>
        /// Backing fields for the per-kind counters. The property setters write them and send the
        /// value, while ReceiveGameEventCount writes them silently.
        /// </summary>
        int _noOfGrenadeKill;
        int _noOfRemoterKill;
        int _noOfLongShot;
        int _noOfRevenge;
        int _noOfSurvivor;
        int _noOfMeleeKill;

        /// <summary>
        /// Streak tier counters, raised only through EventKillSet or by setting the properties
        /// directly.
        /// </summary>
        int _noOfDoubleKill;
        int _noOfTripleKill;
        int _noOfMultiKill;
        int _noOfUltraKill;
        int _noOfKillingSpree;
        int _noOfBloodThirsty;
        int _noOfRampage;
        int _noOfDominating;
        int _noOfUnstoppable;
        int _noOfGodLike;

        static Dictionary<string, int> dsw;

        public bool IsAI { get; set; }
        /// <summary>
        /// Target of every outgoing count and of IsLocalPlayer. A null value makes those calls
        /// throw NullReferenceException.
        /// </summary>
        public GamePlayEventSyncMediator Mediator { get; set; }

        /// <summary>
        /// Called by every setter with that property's event key and its new total. The total is
        /// sent, not the change, so raising grenade kills from 2 to 3 sends ("grenadeKill", 3).
        /// </summary>
        void OnEventOccured(string eventName, int count)
        {
            SendGameEventCount(eventName, count);
        }


        /// <summary>
        /// Each of the sixteen count properties follows this pattern: store, then send, even when
        /// the new value equals the old one. Its string key must match the matching case in
        /// ReceiveGameEventCount, or received values for it are dropped.
        /// </summary>
        public int NoOfGrenadeKill
        {
            get
            {
                return _noOfGrenadeKill;

            }
            set
            {
                _noOfGrenadeKill = value;
                OnEventOccured("grenadeKill", _noOfGrenadeKill);
            }
        }

        public int NoOfRemoterKill
        {
            get
            {
                return _noOfRemoterKill;

            }
            set
            {
                _noOfRemoterKill = value;
                OnEventOccured("remoterKill", _noOfRemoterKill);
            }
        }

        public int NoOfLongShot
        {
            get
            {
                return _noOfLongShot;

            }
            set
            {
                _noOfLongShot = value;
                OnEventOccured("longShot", _noOfLongShot);
            }
        }
        public int NoOfRevenge
        {
            get
            {
                return _noOfRevenge;

            }
            set
            {
                _noOfRevenge = value;
                OnEventOccured("revenge", _noOfRevenge);

            }
        }
        public int NoOfSurvivor
        {
            get
            {
                return _noOfSurvivor;
            }
            set
            {
                _noOfSurvivor = value;
                OnEventOccured("survivor", _noOfSurvivor);
            }
        }

        public int NoOfMeleeKill
        {
            get
            {
                return _noOfMeleeKill;

            }
            set
            {
                _noOfMeleeKill = value;
                OnEventOccured("meleeKill", _noOfMeleeKill);
            }
        }

        public int NoOfDoubleKill
        {
            get
            {
                return _noOfDoubleKill;

            }
            set
            {
                _noOfDoubleKill = value;
                OnEventOccured("doubleKill", _noOfDoubleKill);
            }
        }
        public int NoOfTripleKill
        {
            get
            {
                return _noOfTripleKill;
            }
            set
            {
                _noOfTripleKill = value;
                OnEventOccured("tripleKill", _noOfTripleKill);
            }
        }
        public int NoOfMultiKill
        {
            get
            {
                return _noOfMultiKill;

            }
            set
            {
                _noOfMultiKill = value;
                OnEventOccured("multiKill", _noOfMultiKill);
            }
        }
        public int NoOfUltraKill
        {
            get
            {
                return _noOfUltraKill;

            }
            set
            {
                _noOfUltraKill = value;
                OnEventOccured("ultraKill", _noOfUltraKill);
            }
        }
        public int NoOfKillingSpree
        {
            get
            {
                return _noOfKillingSpree;

            }
            set
            {
                _noOfKillingSpree = value;
                OnEventOccured("killingSpree", _noOfKillingSpree);
            }
        }
        public int NoOfBloodThirsty
        {
            get
            {
                return _noOfBloodThirsty;

            }
            set
            {
                _noOfBloodThirsty = value;
                OnEventOccured("bloodThirsty", _noOfBloodThirsty);
            }
        }
        public int NoOfRampage
        {
            get
            {
                return _noOfRampage;

            }
            set
            {
                _noOfRampage = value;
                OnEventOccured("rampage", _noOfRampage);
            }
        }
        public int NoOfDominating
        {
            get
            {
                return _noOfDominating;

            }
            set
            {
                _noOfDominating = value;
                OnEventOccured("dominating", _noOfDominating);
            }
        }
        public int NoOfUnstoppable
        {
            get
            {
                return _noOfUnstoppable;

            }
            set
            {
                _noOfUnstoppable = value;
                OnEventOccured("unstoppable", _noOfUnstoppable);
            }
        }
        public int NoOfGodLike
        {
            get
            {
                return _noOfGodLike;

            }
            set
            {
                _noOfGodLike = value;
                OnEventOccured("godLike", _noOfGodLike);
            }
        }

        /// <summary>
        /// Resets through the setters rather than the fields, so each of the sixteen zeros is also
        /// sent through the mediator, one call per counter.
        /// </summary>
        public void ResetEventData()
        {
            NoOfGrenadeKill = 0;
            NoOfRemoterKill = 0;
            NoOfLongShot = 0;
            NoOfSurvivor = 0;
            NoOfRevenge = 0;
            NoOfMeleeKill = 0;
                       
            NoOfDoubleKill = 0;
            NoOfTripleKill = 0;
            NoOfMultiKill =0 ;
            NoOfUltraKill = 0;
            NoOfKillingSpree = 0;
            NoOfBloodThirsty  = 0;
            NoOfRampage= 0;
            NoOfDominating = 0;
            NoOfUnstoppable = 0;
            NoOfGodLike = 0;
        }

        public bool IsLocalPlayer()
        {
            // Delegates entirely to the mediator, so the answer depends on how the mediator was
            // set up for this player.
            return Mediator.IsLocalPlayer();
        }

        /// <summary>
        /// Applies a count received for this player. Writing the fields instead of the properties
        /// stops the value from being sent straight back out. Names that match no case fall to the
        /// default and change nothing.
        /// </summary>
        public void ReceiveGameEventCount(string eventName, int count)
        {
            switch (eventName)
            {
                case "grenadeKill":
                    _noOfGrenadeKill = count;
                    break;

                case "remoterKill":
                    _noOfRemoterKill = count;
                    break;

                case "longShot":
                    _noOfLongShot = count;
                    break;

                case "revenge":
                    _noOfRevenge = count;
                    break;

                case "survivor":
                    _noOfSurvivor = count;
                    break;

                case "meleeKill":
                    _noOfMeleeKill = count;
                    break;

                case "doubleKill":
                    _noOfDoubleKill = count;
                    break;

                case "tripleKill":
                    _noOfTripleKill = count;
                    break;

                case "multiKill":
                    _noOfMultiKill = count;
                    break;

                case "ultraKill":
                    _noOfUltraKill = count;
                    break;

                case "killingSpree":
                    _noOfKillingSpree = count;
                    break;

                case "bloodThirsty":
                    _noOfBloodThirsty = count;
                    break;

                case "rampage":
                    _noOfRampage = count;
                    break;

                case "dominating":
                    _noOfDominating = count;
                    break;

                case "unstoppable":
                    _noOfUnstoppable = count;
                    break;

                case "godLike":
                    _noOfGodLike = count;
                    break;

                default:
                    break;
            }



        }


        /// <summary>
        /// Maps a streak length to exactly one tier. For example, eventKill 3 runs
        /// NoOfTripleKill++, which reads the total, adds 1 and assigns through the setter, so the
        /// new total is sent. Lengths below 2 or above 11 match no case and record nothing, so a
        /// 12-kill streak adds to no counter.
        /// </summary>
        public void EventKillSet(int eventKill)
        {
            switch (eventKill)
            {
                case 2:
                    NoOfDoubleKill++;
                    break;

                case 3:
                    NoOfTripleKill++;
                    break;

                case 4:
                    NoOfMultiKill++;
                    break;

                case 5:
                    NoOfUltraKill++;
                    break;

                case 6:
                    NoOfKillingSpree++;
                    break;

                case 7:
                    NoOfBloodThirsty++;
                    break;

                case 8:
                    NoOfRampage++;
                    break;

                case 9:
                    NoOfDominating++;
                    break;

                case 10:
                    NoOfUnstoppable++;
                    break;

                case 11:
                    NoOfGodLike++;
                    break;
            }

        }

        /// <summary>
        /// Sends a count without touching the local fields, so calling it directly leaves this
        /// object's own count unchanged.
        /// </summary>
        public void  SendGameEventCount(string eventName,int count)
        {
            Mediator.SendGameEventCount(eventName,count);
        }
            




        /// <summary>
        /// Registers this component with the mediator when Unity wakes it, before any count can be
        /// set or received.
        /// </summary>
        void Awake()
        {
            GamePlayEventSyncMediator.CreateInstance(this);
        }
    }
}
