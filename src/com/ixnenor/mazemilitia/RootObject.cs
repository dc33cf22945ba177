using System;
using System.Collections.Generic;

namespace com.ixnenor.mazemilitia
{
    /// <summary>The Facebook Graph answer listing the player's app requests: each one's id, sender and data ("room,mode").</summary>
    [Serializable]
    public class RootObject
    {
        public Apprequests apprequests;
    }

    [Serializable]
    public class Apprequests
    {
        public List<Datum> data;
    }

    [Serializable]
    public class Datum
    {
        public string id;
        public string data;
        public From from;
    }

    [Serializable]
    public class From
    {
        public string name;
    }
}
