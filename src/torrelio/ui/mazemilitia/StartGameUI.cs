namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// The start screen's UI under the name the cloud-save code uses; the same object as
    /// StartScreenUIManager.Instance.
    /// </summary>
    public class StartGameUI : StartScreenUIManager
    {
    }
}
