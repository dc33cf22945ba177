namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The three ways the match is seen: first person, third person and from above.
    /// </summary>
    public enum CameraMode
    {
        FPS,
        ThirdPerson,
        TopView
    }
}
