/*
 * The properties carry input and authority flags into a weapon. The verbs fire, reload,
 * ThrowGrenade, doNormal and doRetract act on it. The Update methods push ammo, damage and clip
 * size into it, and SetReferences hands it the components it needs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// What every weapon script does; WeaponCommonProperties calls a weapon through it.
    /// </summary>
    public interface IWeaponFunctions
    {
        bool FireInput { get; set; }
        bool ReloadInput { get; set; }
        bool ThrowGrenadeInput { get; set; }
        bool AimInput { get; set; }
        bool HasAuthorityToUse { get; set; }

        void fire();
        void reload();
        void ThrowGrenade();
        void doNormal();
        void doRetract();
        void UpdateAmmoCount(int currentAmmo, int totalAmmo);
        void UpdateDamage(float damageReceived);
        void UpdateClipSize(int clipSizeReceived);
        void SetPlayerAuthorityStatus(bool isLocal);
        void InitializePlayerAuthority();
        void SetReferences(List<Component> references);
    }
}
