using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine;
using UnityEngine.UI;

namespace torrelio.ui.mazemilitia
{
    /// <summary>
    /// The ammo of the local player's current weapon on the match screen.
    /// </summary>
    public class GunStatus : MonoBehaviour
    {
        public Text ammoText;

        public void SetGunAmmoText()
        {
            WeaponCommonProperties weapon = GameManager.Instance.LocalPlayer.weaponManager.currentWeapon;
            // A player may not hold a weapon yet (GameManager.SetCameraMode allows for it too).
            ammoText.text = weapon != null ? weapon.CurrentAmmo + "/" + weapon.TotalAmmo : string.Empty;
        }
    }
}
