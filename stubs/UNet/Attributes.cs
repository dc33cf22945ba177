// Stand-in for UNet (UnityEngine.Networking): the attributes the game puts on its networked scripts. In Unity the
// weaver rewrote methods and events carrying them; the game's WeaponManagerUnet already holds that rewritten code
// (CallCmd*, InvokeCmd*, CallEvent*), so here they only mark the code. [NetworkSettings] is also read back by
// NetworkBehaviour.GetNetworkChannel.
using System;

namespace UnityEngine.Networking
{
    /// <summary>Marks a method the client asks the server to run.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandAttribute : Attribute
    {
    }

    /// <summary>Marks a method meant to run on a client only.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ClientAttribute : Attribute
    {
    }

    /// <summary>Marks an event the server raises on every client.</summary>
    [AttributeUsage(AttributeTargets.Event)]
    public sealed class SyncEventAttribute : Attribute
    {
    }

    /// <summary>The channel a NetworkBehaviour's messages go on.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class NetworkSettingsAttribute : Attribute
    {
        public int channel;
    }
}
