/*
 * An action object, run by calling Execute, with no arguments or result.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public interface ICommand
    {
        void Execute();
    }
}
