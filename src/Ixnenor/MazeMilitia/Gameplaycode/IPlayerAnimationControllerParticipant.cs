namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A player's animation state, local or networked.
    /// </summary>
    public interface IPlayerAnimationControllerParticipant : IPlayerParticipant
    {
        PlayerAnimationControllerMediator Mediator { get; set; }
        bool IsAI { get; set; }

        void ChangeAnimationClientMethod(string trigger);
    }
}
