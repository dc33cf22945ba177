/*
 * Declares no members of its own, so it behaves exactly like AnimationClipsOverrider.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode {
public class WeaponAnimationClipsOverrider : AnimationClipsOverrider
{
}
}
