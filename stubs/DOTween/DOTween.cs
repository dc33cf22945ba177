// Stand-in for DOTween (namespace DG.Tweening). The game only imports the namespace (ScoreboardPanel.cs) and calls
// nothing in it, so the namespace holds no public member; this internal type is what makes the namespace exist.
namespace DG.Tweening
{
    static class DOTweenNamespace
    {
    }
}
