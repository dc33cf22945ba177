namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Switches the local player to the FPS camera.
    /// </summary>
    public class FPSCameraModeCommand : ICommand
    {
        public void Execute()
        {
            GameManager.Instance.SetCameraMode(CameraMode.FPS);
        }
    }
}
