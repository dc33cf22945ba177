// Stand-in for UNet (UnityEngine.Networking): LAN discovery. There is no other device here: a broadcast
// (StartAsServer) is heard by nobody, and receiving (StartAsClient) hears only what the host or a test hands in as
// another device's broadcast (Hear).
namespace UnityEngine.Networking
{
    public class NetworkDiscovery : MonoBehaviour
    {
        public bool running { get; private set; }
        public bool isServer { get; private set; }
        public bool isClient { get; private set; }

        /// <summary>What this device broadcasts while it runs as the server.</summary>
        public string broadcastData { get; set; } = "";

        public bool StartAsServer()
        {
            if (running)
            {
                Debug.LogError("NetworkDiscovery StartAsServer already started");
                return false;
            }
            running = true;
            isServer = true;
            isClient = false;
            return true;
        }

        public bool StartAsClient()
        {
            if (running)
            {
                Debug.LogError("NetworkDiscovery StartAsClient already started");
                return false;
            }
            running = true;
            isServer = false;
            isClient = true;
            return true;
        }

        /// <summary>Another device's broadcast reaches this device: heard while receiving.</summary>
        public void Hear(string fromAddress, string data)
        {
            if (running && isClient) OnReceivedBroadcast(fromAddress, data);
        }

        public virtual void OnReceivedBroadcast(string fromAddress, string data)
        {
        }

        public void StopBroadcast()
        {
            if (!running)
            {
                Debug.LogError("NetworkDiscovery StopBroadcast not started");
                return;
            }
            running = false;
            isServer = false;
            isClient = false;
        }
    }
}
