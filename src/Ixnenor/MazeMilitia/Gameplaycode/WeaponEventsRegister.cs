/*
 * Routes the local player's fire, reload, aim and grenade input events to this weapon's
 * WeaponCommonProperties, which passes them on as input flags to the registered weapon functions;
 * the handlers are subscribed only while the component is enabled.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
	using RootMotion.FinalIK;
	using UnityEngine;
	using UnityEngine.Events;

	public class WeaponEventsRegister : MonoBehaviour
	{
		public WeaponManager weaponManager;
		private WeaponsInputTrigger inputTrigger;
		public WeaponCommonProperties weaponCommonProperties;
		private bool _isRegistered;

		/// <summary>
		/// weaponManager must already be assigned when Awake runs, because the input trigger is
		/// read from its player manager.
		/// </summary>
		public virtual void Awake()
		{
			weaponCommonProperties = GetComponent<WeaponCommonProperties>();
			inputTrigger = weaponManager.playerManager.inputTrigger;
		}

		public virtual void OnEnable()
		{
			if ((weaponCommonProperties != null) && (inputTrigger != null) && (weaponManager != null) && (weaponManager.IsLocalPlayer()))
			{
				// Recorded so that OnDisable removes handlers only when they were added, which
				// leaves non-local weapons untouched.
				_isRegistered = true;

				inputTrigger.fireEvent += weaponCommonProperties.OnFireInputTriggered;
				inputTrigger.reloadEvent += weaponCommonProperties.OnReloadInputTriggered;
				inputTrigger.aimEvent += weaponCommonProperties.OnAimInputTriggered;
				inputTrigger.throwGrenadeEvent += weaponCommonProperties.OnThrowGrenadeInputTriggered;
			}
			
		}

		public virtual void OnDisable()
		{
			if (_isRegistered && weaponCommonProperties != null &&inputTrigger !=null)
			{
				inputTrigger.fireEvent -= weaponCommonProperties.OnFireInputTriggered;
				inputTrigger.reloadEvent -= weaponCommonProperties.OnReloadInputTriggered;
				inputTrigger.aimEvent -= weaponCommonProperties.OnAimInputTriggered;
				inputTrigger.throwGrenadeEvent -= weaponCommonProperties.OnThrowGrenadeInputTriggered;
			}
		}
	}
}
