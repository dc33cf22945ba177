/*
 * The kinds of maze; warehouse is the only member.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public enum MazeType
    {
        warehouse
    }
}
