namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Switches the local player to the ThirdPerson camera.
    /// </summary>
    public class TPSCameraModeCommand : ICommand
    {
        public void Execute()
        {
            GameManager.Instance.SetCameraMode(CameraMode.ThirdPerson);
        }
    }
}
