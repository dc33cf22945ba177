using System;
using UnityEngine;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// The address of the game's web server, read at start from the GAME_SERVER_URL setting;
    /// without it, a server on this machine.
    /// </summary>
    public class Server : MonoBehaviour
    {
        public static Server Instance;
        public string serverURL;

        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            serverURL = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8080/";
        }
    }
}
