/*
 * Links a local event-sync participant with a second participant returned by InterfaceHelper for
 * it, so event counts sent go out through the second one and counts received are handed to the
 * local one. The constructor sets itself as Mediator on each returned participant, so those
 * references keep the mediator alive.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class GamePlayEventSyncMediator
    {
        private IGamePlayEventSyncParticipant _gamePlayEventSync;
        private IGamePlayEventSyncParticipant _gamePlayEventSyncNetworked;

        private GamePlayEventSyncMediator(IGamePlayEventSyncParticipant gamePlayEventSync)
        {
            _gamePlayEventSync = gamePlayEventSync;
            // The cast throws if the participant is not a GamePlayEventSync.
            var interfaceComponents = InterfaceHelper.GetInterfaceComponents<IGamePlayEventSyncParticipant>((GamePlayEventSync)gamePlayEventSync, false);
            for (var i = 0; i < interfaceComponents.Count; i++)
            {
                interfaceComponents[i].Mediator = this;
                // The local participant is skipped; if several others are returned, the last wins,
                // and if none, the networked field stays null.
                if (interfaceComponents[i] != gamePlayEventSync)
                {
                    _gamePlayEventSyncNetworked = interfaceComponents[i];
                }
            }
        }

        public bool IsLocalPlayer()
        {
            // With a networked participant, it must report local and the player must not be AI;
            // without one, only the AI check counts.
            if (_gamePlayEventSyncNetworked != null)
            {
                if (_gamePlayEventSyncNetworked.IsLocalPlayer() && !_gamePlayEventSync.IsAI)
                {
                    return true;
                }
            }
            else
            {
                if (!_gamePlayEventSync.IsAI)
                {
                    return true;
                }
            }
            return false;
        }

        public static void CreateInstance(IGamePlayEventSyncParticipant gamePlayEventSync)
        {
            // The result is discarded on purpose, since the Mediator references set in the
            // constructor hold it.
            new GamePlayEventSyncMediator(gamePlayEventSync);
        }

        public void SendGameEventCount(string eventName, int count)
        {
            // Without a networked participant, sends are dropped.
            if (_gamePlayEventSyncNetworked != null)
            {
                _gamePlayEventSyncNetworked.SendGameEventCount(eventName, count);
            }
        }

        public void ReceiveGameEventCount(string eventName, int count)
        {
            if (_gamePlayEventSync != null)
            {
                _gamePlayEventSync.ReceiveGameEventCount(eventName, count);
            }
        }
    }
}
