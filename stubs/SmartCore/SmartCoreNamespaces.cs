// Stand-in for the namespaces SmartCore and UI: GamePlayEventSync.cs imports both and uses nothing from them, so
// each holds only an internal marker, enough for the using directives to resolve.
namespace SmartCore
{
    internal static class SmartCoreNamespace
    {
    }
}

namespace UI
{
    internal static class UINamespace
    {
    }
}
