// Stand-in for Photon PUN classic's base classes (namespace Photon): Photon.MonoBehaviour gives a script its
// photonView; PunBehaviour adds the overridable PUN callbacks the game overrides. PUN delivers every callback by name,
// as SendMessage does (see PhotonNetwork.cs), so a script may also declare a callback without overriding.
namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        /// <summary>The PhotonView on this script's GameObject.</summary>
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }

    public class PunBehaviour : MonoBehaviour
    {
        /// <summary>Another player left the room; PUN's default handler does nothing.</summary>
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
        {
        }
    }
}
