// Stand-in for UNet (UnityEngine.Networking): the table of networked script names and their channels, which UNet
// compares between peers on connecting. There is no other peer here; the table is kept for the life of the process
// (scripts fill it from static constructors, which run once).
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public static class NetworkCRC
    {
        static readonly Dictionary<string, int> _scripts = new Dictionary<string, int>();

        public static void RegisterBehaviour(string name, int channel)
        {
            _scripts[name] = channel;
        }
    }
}
