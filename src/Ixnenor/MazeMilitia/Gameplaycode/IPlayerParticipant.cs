namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// What every part of a player, local or networked, answers.
    /// </summary>
    public interface IPlayerParticipant
    {
        bool IsLocalPlayer();
    }
}
