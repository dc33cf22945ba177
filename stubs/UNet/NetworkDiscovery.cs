// Stand-in for UNet (UnityEngine.Networking): LAN discovery. There is no other device here: a broadcast
// (StartAsServer) is heard by nobody, and receiving (StartAsClient) hears no host.
namespace UnityEngine.Networking
{
    public class NetworkDiscovery : MonoBehaviour
    {
        public bool running { get; private set; }
        public bool isServer { get; private set; }
        public bool isClient { get; private set; }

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
