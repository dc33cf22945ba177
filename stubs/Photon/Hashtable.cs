// Stand-in for Photon's ExitGames.Client.Photon.Hashtable: the key/value table of room and player custom properties;
// a missing key reads as null, as Photon's does.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { return TryGetValue(key, out object value) ? value : null; }
            set { base[key] = value; }
        }
    }
}
