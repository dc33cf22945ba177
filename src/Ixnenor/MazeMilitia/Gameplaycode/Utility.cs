using UnityEngine.SceneManagement;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Helpers shared by the game's scripts.
    /// </summary>
    public static class Utility
    {
        public static void LoadScene(string sceneName)
        {
            SceneManager.LoadScene(sceneName);
        }
    }
}
