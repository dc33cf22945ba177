using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A player's identity (name, id, colour, avatar, Facebook id), local or networked.
    /// </summary>
    public interface IPlayerIdParticipant : IPlayerParticipant
    {
        int Id { get; }
        PlayerIdMediator Mediator { get; set; }
        bool IsAI { get; set; }

        void SendPlayerNameClientMethod(string playerName);
        void SendPlayerIdClientMethod(int playerId);
        void SendPlayerColorClientMethod(Color playerColor);
        void SendPlayerAvatarNameClientMethod(string playerAvatarName);
        void SendPlayerFbId(string fbId);
    }
}
