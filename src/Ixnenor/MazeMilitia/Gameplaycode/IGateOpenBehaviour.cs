namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// How a gate opens, and how it is put back closed.
    /// </summary>
    public interface IGateOpenBehaviour
    {
        void OpenGate(GateController gate);
        void ResetGate(GateController gate);
    }
}
