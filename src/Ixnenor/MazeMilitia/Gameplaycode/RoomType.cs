/*
 * Declares no named members, so default(RoomType) is the unnamed value 0.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public enum RoomType
    {
    }
}
