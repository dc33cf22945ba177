namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Switches the local player to the TopView camera.
    /// </summary>
    public class TopViewCameraModeCommand : ICommand
    {
        public void Execute()
        {
            GameManager.Instance.SetCameraMode(CameraMode.TopView);
        }
    }
}
