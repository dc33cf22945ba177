namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A player's worn items, local or networked.
    /// </summary>
    public interface IPlayerConfigParticipant : IPlayerParticipant
    {
        PlayerConfigMediator Mediator { get; set; }
        bool IsAI { get; set; }

        void SendPlayerAvatarId(byte playerId);
        void SendEquippedItems(string pItems);
    }
}
