using torrelio.ui.mazemilitia;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Tells the match screen of each grenade the local player throws, as MolotovEventRegister does
    /// for molotovs.
    /// </summary>
    public class GrenadeEventRegister : MonoBehaviour
    {
        public throwgrenade thrower;

        private bool _isRegistered;

        /// <summary>Registers once, however often it is called.</summary>
        public void Initialize()
        {
            if (!_isRegistered)
            {
                _isRegistered = true;
                thrower.grenadeThrown += OnGrenadeThrown;
            }
        }

        private void OnGrenadeThrown()
        {
            MainMenuManager.Instance.OnNonLauncherWeaponFired(gameObject.name);
        }

        private void OnDestroy()
        {
            if (_isRegistered)
            {
                thrower.grenadeThrown -= OnGrenadeThrown;
            }
        }
    }
}
