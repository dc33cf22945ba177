// Stand-in for the namespace Stores: AWSManager.cs imports it and uses nothing from it, so the namespace holds
// only this internal marker, enough for the using directive to resolve.
namespace Stores
{
    internal static class StoresNamespace
    {
    }
}
