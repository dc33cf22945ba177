// Stand-in for Photon PUN 2's namespace Photon.Pun: GamePlayEventSync.cs imports it and uses nothing from it, so the
// namespace holds no public member; this internal type is what makes the namespace exist.
namespace Photon.Pun
{
    static class PunNamespace
    {
    }
}
