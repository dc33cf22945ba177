/*
 * Holds a launcher weapon and forwards a reload request to it; the enable and disable hooks do
 * nothing.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class Autoreloader : MonoBehaviour
    {
        public BasicLauncherWeapon gun;

        void ReloadGun()
        {
            gun.Reload();
        }


        void OnEnable()
        {

        }

        void OnDisable()
        {

        }
    }

}
