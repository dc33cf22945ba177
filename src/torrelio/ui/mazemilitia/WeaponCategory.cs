/*
 * Enumeration of weapon categories, with None as the default zero value.
 */
namespace torrelio.ui.mazemilitia
{
    public enum WeaponCategory
    {
        None,
        Primary,
        Secondary,
        Melee,
        Explosive
    }
}
