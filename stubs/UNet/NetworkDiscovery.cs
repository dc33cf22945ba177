// Stand-in for UNet (UnityEngine.Networking): LAN discovery. Broadcasting (StartAsServer) offers broadcastData, but
// there is no other device here to hear it. Receiving (StartAsClient) hears a host only when the host program or a
// test injects one packet of another LAN host's broadcast with NetworkDiscovery.InjectBroadcast(fromAddress, data):
// after the next Update, every active discovery that is receiving gets OnReceivedBroadcast(fromAddress, data).
// A real host repeats its broadcast about once a second; inject again for each repeat.
namespace UnityEngine.Networking
{
    public class NetworkDiscovery : MonoBehaviour
    {
        public string broadcastData = "HELLO";

        public bool running { get; private set; }
        public bool isServer { get; private set; }
        public bool isClient { get; private set; }

        /// <summary>One packet of another LAN host's broadcast arrives, from that address, carrying data.</summary>
        public static void InjectBroadcast(string fromAddress, string data)
        {
            LocalNetwork.QueueBroadcast(fromAddress, data);
        }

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

        public virtual void OnReceivedBroadcast(string fromAddress, string data)
        {
            Debug.Log("NetworkDiscovery: broadcast from " + fromAddress + ": " + data);
        }
    }
}
