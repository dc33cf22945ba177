using UnityEngine;

namespace torrelio.ui.mazemilitia
{
    public partial class GunSelectScripts
    {
        public Color selectedChatagoryColor = Color.green;      // Colour of the selected tab's button and text.

        private Vector3 _oldGunRotation;                         // The shown gun's rotation, kept for the next gun.
    }
}
