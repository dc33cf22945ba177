// Stand-in for UnityToolbag's [Reorderable] attribute: in the editor it draws a list that can be reordered; here it
// only marks the field (WeaponUpgradeData.weaponUpgradeParameters).
using System;

namespace UnityToolbag
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ReorderableAttribute : Attribute
    {
    }
}
