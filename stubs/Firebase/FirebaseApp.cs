// Stand-in for Firebase App (namespace Firebase): the dependency check. What Firebase needs on a phone (Google Play
// services) has no counterpart here; the stand-ins are the whole of it, so the check finds them all present and a
// fix has nothing to do.
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther
    }

    public static class FirebaseApp
    {
        public static DependencyStatus CheckDependencies()
        {
            return DependencyStatus.Available;
        }

        /// <summary>Completes at once: nothing is missing, so nothing is installed or updated.</summary>
        public static Task FixDependenciesAsync()
        {
            return Task.CompletedTask;
        }
    }
}
