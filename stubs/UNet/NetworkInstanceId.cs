// Stand-in for UNet (UnityEngine.Networking): the id a spawned networked object has on every peer.
namespace UnityEngine.Networking
{
    public struct NetworkInstanceId
    {
        internal readonly uint value;

        internal NetworkInstanceId(uint value)
        {
            this.value = value;
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }
}
