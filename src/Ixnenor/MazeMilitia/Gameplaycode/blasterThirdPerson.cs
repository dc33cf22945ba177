using System.Collections.Generic;
using MovementEffects;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{

	/// <summary>
	/// This drives one weapon instance. Only the copy with HasAuthorityToUse reads input, spawns
	/// shells and reloads on an empty clip.
	/// </summary>
	public class blasterThirdPerson : MonobehaviorBase, IWeaponFunctions
	{

		// Defining the variables for the blaster.
		public float speed = 1f; //run speed variable
		// Defining the sound clip variable. The string value is reference to the sound filename.
		public string fireSound;
		public string pumpSound;
		public string readySound;
		public string reloadSound;
		// Projectile count variable for pellet or rocket types.
		public int projectilecount = 1;
		// Defining the inaccuracy of shots when not aiming
		private float inaccuracy = 0.02f;
		// Normal spread angle defined from the center of the weapon.
		public float spreadNormal = 0.08f;
		// Accurate spread when aiming.
		public float spreadAim = 0.02f;
		// Velocity of the projectile/hitscan style attack.
		public float force = 500.0f;
		// Damage applied by the weapon if the target is hit
		public float damage = 50f;
		// Range of the weapon after which the projectile would self destruct.
		public float range;
		// Smooth damping of the collider for walking style.
		public float smoothdamping = 2f;
		// Vertical axis for the kickback of the weapon when firing.
		public float recoil = 5f;
		// Animation states of the weapon, which goes along with the 
		// timings of sound clips for each.
		public AnimationClip fireAnim;
		public float fireAnimSpeed = 1.1f;
		public AnimationClip reloadAnim;
		public AnimationClip readyAnim;
		public AnimationClip pumpAnim;
		public AnimationClip hideAnim;
		// See the documentation on ejecting shells.
		public GameObject shell;
		public Transform shellPos;
		public float shellejectdelay;
		// Defines the tracking of ammo for this single instance (less used only for grendade style throws).
		public int ammo = 200;
		// Defines the current ammo as seen through the weapon.
		public int currentammo = 20;
		// Defines the size of the weapons clip.
		public int clipSize = 20;
		// Here the muzzle flash is defined.
		public Transform muzzle;
		// Defines the weapon's camera if seperate from the main render camera (for precise scaling).
		public Camera weaponcamera;
		// Camera recoil if any. (defines how much the weapon would appear to recoil).
		public Transform recoilCamera;
		// Defines the run animation during walk.
		public float runXrotation = 20f;
		public float runYrotation;
		private Vector3 runposition = Vector3.zero;
		// Determines whether the weapon can be aimed.
		private bool canaim = true;
		// Determines whether the weapon is ready to fire
		private bool canfire = true;
		// Determines whether the weapon can be reloaded, based on the current ammo and ammo tracked on the Game Manager.
		private bool canreload = true;
		// Relatively new at 1.5, defines whether the current weapon is currently being retracted, so that even firing is 
		// blocked momentarily (a clash is detected).
		private bool retract;
		// Defines whether this particular weapon is being reloaded.
		private bool isreloading;
		// Relatively new grenade thrower at 1.5.
		public throwgrenade grenadethrower;
		// Defines the raycastweapon fire script on the weapon - very important, as this is the 
		// meat of the weapon, hitscan weapon style.
		public raycastfire weaponfirer;
		// Defines the playercontroller script - this is used to update the vertical recoil variable.
		public playercontroller playercontrol;
		// Defines the weapon selector on this player instance - basically assigns the weapon's inventory settings, 
		// like ammo, clipsize and name to the gameobject which has the weapon selector.
		public weaponselector inventory;
		// A reference to the Animation component on the weapon - this is used to animate the weapon states throughout 
		// the weapon's fireArm's life.
		private Animation myanimation;
		public ThirdPersonAnimationController thirdPersonAnimationController;
		/// <summary>
		/// These must match the full state paths on the Animator's chest layer. They are compared
		/// against layer 1's current state to block overlapping fire and reload.
		/// </summary>
		private int trooperFireHash = Animator.StringToHash("ChestLayer.trooperFire");
		private int trooperReloadHash = Animator.StringToHash("ChestLayer.trooperReload");
		public float fireAnimationStateSpeed = 1.0f;
		public float reloadAnimationStateSpeed = 1.0f;
		/// <summary>
		/// This is subtracted from the speeds sent to the character Animator. For example, 1.0 ×
		/// 1.1 - 0.1 gives a chest fire speed of 1.0.
		/// </summary>
		public float thirdPersonAnimationSpeedCompensator = 0.1f;

		private AnimatorStateInfo _currentAnimtionStateInfo;

		/*The individual local transform of clips between default animator and clip updation animator,
		  as default clip is stored directly to hiiden gun bone and clip transform is given to animations and it's 
		  parent*/
		public Transform gunClipTransform;
		public Transform defaultGunClipTransform;
		public float gunClipPositionSetTimeAfterReload;
		public float gunClipPositionResetTimeAfterReload;
		/// <summary>
		/// Update reads these and clears them at the end of the frame.
		/// </summary>
		public bool FireInput { get; set; }
		// Method that defines whether the weapon has to be reloaded - invoked by the weapon's reload method.
		public bool ReloadInput { get; set; }
		// Method that defines whether the weapon (namely the grenade) has to thrown - invoked by the weapon's thrower method.
		public bool ThrowGrenadeInput { get; set; }
		// Method that defines whether the weapon can be aimed at - invoked by the weapon's aim method.
		public bool AimInput { get; set; }

		/// <summary>
		/// This is reused on every shot so no new vector is built. Only z is written, so x and y
		/// stay zero.
		/// </summary>
		private Vector3 _tempMuzzleRotation = Constants.vector3Zero;

		// Method to update ammo count should be registered against this callback
		private void Awake()
		{
			// Awake needs a WeaponCommonProperties on the same GameObject and throws without one.
			WeaponCommonProperties weaponCommonProperties = GetComponent<WeaponCommonProperties>();
			weaponCommonProperties.SetAmmoCount(currentammo, ammo);
			weaponCommonProperties.Damage = damage;

			weaponCommonProperties.RegisterWeaponFunctions(this, false);

			normalposition = myTransform.localPosition;
			aimposition = normalposition;
			retractPos = normalposition;
            runposition = normalposition;
        }

		private void OnDestroy()
		{
			// If weapon common properties are not null, deregister ammoCount updating event 
			if(GetComponent<WeaponCommonProperties>() != null)
				GetComponent<WeaponCommonProperties>().ammoCountUpdated -= UpdateAmmoCount;
		}

		/// <summary>
		/// This overwrites both counts as given, with no clamping to clipSize.
		/// </summary>
		public void UpdateAmmoCount(int currentAmmo, int totalAmmo)
		{
			currentammo = currentAmmo;
			ammo = totalAmmo;           
        }

		void SetRuntimeAnimatorController()
		{
			if (thirdPersonAnimationController != null)
			{
				thirdPersonAnimationController.SetDefaultRuntimeAnimatorController();
			}
		}

		// Method called each time the GameObject turns active and Animation is set to fire weapon
		void OnEnable()
        {
			SetRuntimeAnimatorController();

			// defaultGunClipTransform is not null-checked here. It must be assigned before the
			// first enable.
			defaultGunClipTransform.gameObject.SetActive(true);
			if (gunClipTransform != null)
			{
				gunClipTransform.gameObject.SetActive(false);
			}
			// myanimation is only assigned in SetReferences, so an enable before that skips the
			// pose. Otherwise the weapon is posed at the last frame of the fire clip.
			if (myanimation != null)
			{
				myanimation.Play(fireAnim.name);
				myanimation[fireAnim.name].normalizedTime = 1;
				myanimation.Sample();
			}
		}

		void OnDisable()
		{
			defaultGunClipTransform.gameObject.SetActive(false);
			if (gunClipTransform != null)
			{
				gunClipTransform.gameObject.SetActive(false);
			}
			if (thirdPersonAnimationController != null)
			{
				// This puts the character's speed parameters back to 1 so they do not keep this
				// weapon's values after it is disabled.
				thirdPersonAnimationController.SetFloat(Constants.ReloadAnimationSpeedId, 1.0f);
				thirdPersonAnimationController.SetFloat(Constants.FireAnimationSpeedId, 1.0f);
			}
		}


		// Initial method called when instantiating
		private void Start()
		{
			if (gunClipTransform != null)
			{ 
				// ResetGunClipPosition restores this position after each reload.
				gunclipStartingLocalPosition = gunClipTransform.localPosition;
			}
			startingLocalRotation = myTransform.localEulerAngles;
			// There is no null check, so SetReferences must have run before Start.
			myanimation.Stop();
			onstart(); // OnStart, initialise all variables
		}

		// Fires when frame updates
		private void Update()
		{
			// Only the local authority processes the weapon's input.
			if (!HasAuthorityToUse)
			{
				return;
			}
			// Check the grenade count, and if this is greater than 0, throw a grenade
			// The if location.exists and cooler check is done, so that the grenades aren't thrown away
			// just by clicking once, it has to be lain for a minimum of a second.
			if (ReloadInput && currentammo != clipSize && ammo > 0)
			{
				// This reloads only when the clip is not full and the reserve is above zero.
				reload(); // Reload
			}
			// lastGrenade is stamped before the throw, so the next grenade needs at least 1 s of
			// level time.
			if (ThrowGrenadeInput &&
			    inventory.grenade > 0 && Time.timeSinceLevelLoad > inventory.lastGrenade + 1)
			{
				inventory.lastGrenade = Time.timeSinceLevelLoad;
				ThrowGrenade();
			}
			// Check whether the weapon is retracted (during a clash), and if so, block firing and aiming.
			if (retract)
			{
				// canaim is not restored in the else branch. The grenade and reload coroutines
				// turn it back on.
				canfire = false;
				canaim = false;
			}
			else
			{
				// or allow aiming and fire , but lower the spread to 'normal'.
				canfire = true;
				if (AimInput && canaim)
				{
					inaccuracy = spreadAim;      // Aiming reduces inaccuracy
				}
				else
				{
					inaccuracy = spreadNormal;    // No aiming = default inaccuracy
				}
			}
			weaponfirer.Inaccuracy = inaccuracy;
			// If the currentammo is not 0 during a reload, keep reloading (regulation).
			if (currentammo == 0 || currentammo <= 0)
			{
				// An empty clip with a reserve calls reload every frame. The isreloading check
				// keeps this to one coroutine.
				if (ammo <= 0)
				{
					canfire = false;                // Can't fire because you're out of ammo
					// This stays false until a frame sees an empty clip with a reserve above zero,
					// so a manual reload cannot start a coroutine before then.
					canreload = false;
					// If authority to use and fire input is received, play 'dry fire' sound if not already playing.
					if (FireInput)
					{
						AudioManager.Instance.PlaySFXIfNotPlaying("dryfire",myTransform, 100.00f);
					}
				}
				else
				{
					canreload = true;
					reload();
				}
			}
			// If the weapon is not reloading, and can fire, show the aim image and allow the weapon to fire.
			if (!isreloading && canfire)
			{
				inventory.ShowAim(true);
				if (FireInput)
				{
					fire();
				}
			}
			// Else (means currebtammo <=0), turn the aim image off.
			else
			{
				inventory.ShowAim(false);
			}

			// Reset input flags at the end of update for next frame to process
			FireInput = false;
            // Inputs are one-frame pulses. Whoever drives them must set them again every frame
            // they are held.
            ReloadInput = false;
            ThrowGrenadeInput = false;
            AimInput = false;
		}

		// Overriding the method to process the retraction functions.
		public void doRetract()
		{
		}

		// Method which process the onstart method for this weapon.
		private void onstart()
		{
			// Sets the other members like inaccuracy, damage, range, etc. from their defined variables.
			weaponfirer.Inaccuracy = inaccuracy;
			// These values are copied only when onstart runs, except inaccuracy, which Update
			// copies every frame. Later UpdateDamage calls do not reach weaponfirer until onstart
			// or doNormal runs again.
			weaponfirer.damage = damage;
			weaponfirer.Range = range;
			weaponfirer.force = force;
			weaponfirer.projectilecount = projectilecount;
			// Fires the reloadWeapon method from the weapon inventory on the script.
			inventory.InitCurrentWeaponAmmo(ammo);
			// Turns the aim image on the UI inactive
			inventory.ShowAim(false);
			myanimation.Stop(); // Stops the animation to 'reset'
			if (isreloading)
			{
				// If reloading, fires the reload coroutine
				reload();
			}
			else
			{
				// or plays the 'ready' sound
				AudioManager.Instance.PlaySFX(readySound,myTransform, 100.00f);
				canaim = true;
				canfire = true;
				// And displays the aim image (currently natural crosshair).
				inventory.ShowAim(true);
			}
		}

		// Processing the fire. And also, sanity check on whether this was fired by the local authority alone.
		public void fire()
		{
            _currentAnimtionStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);
            // && binds tighter than ||, so this reads as (not in fire and not in reload on layer
            // 1) or no authority. A copy without authority fires whatever the chest layer is
            // playing.
            if (_currentAnimtionStateInfo.fullPathHash != trooperFireHash && _currentAnimtionStateInfo.fullPathHash != trooperReloadHash
                || !HasAuthorityToUse)
			{
				var ti = UnityEngine.Random.Range(-0.05f, -0.01f);

				// Check whether the current ammo has fallen below 0
				if (currentammo <= 0 && HasAuthorityToUse)
				{
					// Only an authoritative copy reloads here. A copy without authority and with
					// an empty clip falls through and still fires.
					reload(); // and reload if necessary.
					return;
				}
				Timing.RunCoroutine(setfire().CancelWithDestroy(gameObject)); // if not, allow to fire.
			}
		}

		// Reload method which deals with the reloading of the weapon.
		public void reload()
		{
            _currentAnimtionStateInfo = thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);
            if (_currentAnimtionStateInfo.fullPathHash != trooperFireHash && _currentAnimtionStateInfo.fullPathHash != trooperReloadHash || !HasAuthorityToUse)
            {
				// This runs before the canreload/isreloading check, so the inventory is told to
				// reload even when no new reload coroutine starts.
				inventory.ReloadWeapon(); // Reload the ammo counts in inventory.
				if (canreload && !isreloading) // Sanity check - is in the middle of reloading, or if not, should be allowed t reload.
				{
					// The wait is the reload clip's unscaled length, so ammo is refilled at half
					// of it whatever reloadAnimationStateSpeed is set to below.
					Timing.RunCoroutine(setreload(myanimation[reloadAnim.name].length).CancelWithDestroy(gameObject)); // start the coroutine
					AudioManager.Instance.PlaySFX(reloadSound,myTransform, 100.00f);
					myanimation[reloadAnim.name].speed = reloadAnimationStateSpeed;
					myanimation.Play(reloadAnim.name);

					//Third Person
					if (thirdPersonAnimationController != null)
					{
						thirdPersonAnimationController.SetFloat(Constants.ReloadAnimationSpeedId, (reloadAnimationStateSpeed - thirdPersonAnimationSpeedCompensator));

						thirdPersonAnimationController.SetTrigger("Reload");

						// Invoke looks these methods up by name, so renaming them silently stops
						// the clip swap. If the reset delay is shorter than the set delay, the
						// reload clip is left showing.
						Invoke("SetGunClipPosition", gunClipPositionSetTimeAfterReload);
						Invoke("ResetGunClipPosition", gunClipPositionResetTimeAfterReload);
					}

				}
			}
		}

		private void SetGunClipPosition()
		{
			defaultGunClipTransform.gameObject.SetActive(false);
			if (gunClipTransform != null)
			{
				gunClipTransform.gameObject.SetActive(true);
				gunClipTransform.localPosition = reloadLocalPositionOfGunClip;
			}
		}

		private void ResetGunClipPosition()
		{
			defaultGunClipTransform.gameObject.SetActive(true);
			if (gunClipTransform != null)
			{
				gunClipTransform.gameObject.SetActive(false);
				gunClipTransform.localPosition = gunclipStartingLocalPosition;
			}
		}

		// This method re-iterates the normal (non-aimed) fire with its spread.
		public void doNormal()
		{
			onstart();
		}

		// Calls the bulk of the firing routine, and coroutine is used so that precise timings can be given for each feature.
		IEnumerator<float> setfire()
		{
			// Starts the muzzle fire fx.
			flashthemuzzleMethod();
			// Fires the raycast fire method on the raycastfire script with all its variables.
			weaponfirer.fire();
			AudioManager.Instance.PlaySFX(fireSound,myTransform, 100.00f);
			myanimation[fireAnim.name].speed = fireAnimationStateSpeed * fireAnimSpeed;
			myanimation.Play(fireAnim.name);

			//Third Person
			if (thirdPersonAnimationController != null)
			{
				thirdPersonAnimationController.SetFloat(Constants.FireAnimationSpeedId, (fireAnimationStateSpeed * fireAnimSpeed) - thirdPersonAnimationSpeedCompensator);
				thirdPersonAnimationController.SetTrigger("Fire");
            }
            // This runs for copies without authority too, so every copy counts down its own clip
            // on each shot.
            currentammo -= 1;   // Reduce the current ammo from the actual weapon.
            inventory.CurrentAmmo = currentammo;    // Update the inventory script variables as well for update on the UI.

			// Part of the firing animation - after which the 'pump' sound is played.
			yield return Timing.WaitForSeconds((myanimation[fireAnim.name].length * fireAnimationStateSpeed * fireAnimSpeed) - (myanimation[fireAnim.name].length * fireAnimationStateSpeed * fireAnimSpeed) * 0.7f);
			// The wait above is 30% of the fire clip length times both speed factors. For example,
			// a 1 s clip at 1.0 and 1.1 waits 1.1 - 0.77 = 0.33 s before the pump sound.
			AudioManager.Instance.PlaySFX(pumpSound,myTransform, 100.00f);

			// And the ejectshell is started.
			Timing.RunCoroutine(ejectshell(shellejectdelay).CancelWithDestroy(gameObject));
		}

		// This coroutine deals with the ejection of shells from the weapon.
		IEnumerator<float> ejectshell(float waitTime)
		{
			// Copies without authority skip both the delay and the spawn.
			if (HasAuthorityToUse) // Local authority alone needs to fire - network authority is just a 'spectator'.
			{
                yield return Timing.WaitForSeconds(waitTime);
                // PoolManager is used to spawn and destroy the shells based on 'timelives' instead of the Instantiate-Destroy 
                // method of firing the objects. PoolManager is used for optimal performance.
                PathologicalGames.PoolManager.Pools["Bullet"].Spawn(shell, shellPos.transform.position, shellPos.transform.rotation);
            }
		}

		// This coroutine is not used currently.
		IEnumerator<float> deactivateShell(float waitTime)
		{
			yield return Timing.WaitForSeconds(waitTime);
		}

		// Set reload coroutine takes in the time taken to refill its magazine.
		IEnumerator<float> setreload(float waitTime)
		{
			// Climbing and weapon switching are blocked during the reload.
			playercontrol.canclimb = false;
			inventory.CanSwitch = false;
			// First, checks the oldammo count at the weapon's magazine.
			var oldammo = currentammo;
			// This is set only after oldammo has been captured.
			isreloading = true; // reloading must be set to true, as we just started it.
			canaim = false;                 // Thus, we can't aim when retracting.
			// OldAmmo is used so that the ammo is reloaded just halfway into the actual reload anim (set in this class), to give the 
			// illusion of reload precisely as the magazine is pulled out.
			yield return Timing.WaitForSeconds(waitTime * 0.5f);
			// Addition is the amount of ammo to be added from the main container (ammo counter).
			// Math.Clamp is used to bring the addition to within reasonable bounds.
			var addition = Mathf.Clamp(clipSize - oldammo, clipSize - oldammo, ammo);
			// Mathf.Clamp with the same value as minimum only caps from above, so addition is the
			// smaller of the clip gap and the reserve. For example, clip 20, old ammo 5 and
			// reserve 10 give 15, capped to 10. An empty reserve adds 0.
			currentammo += addition;  // current ammo changes here.
			inventory.CurrentAmmo = currentammo; // and changes on the script as well, which updates the UI.
			ammo -= addition;         // And finally, reduces the counter on the magazine - spent bullets are drawn out from the main ammo count.
			inventory.UpdateCurrentWeaponAmmo(ammo); // Updates the current weapons and reflects the changes on the UI.
			// Wait for the rest of the reload animation.
			yield return Timing.WaitForSeconds(waitTime * 0.5f);
			isreloading = false;          // Resets the reloading bool to false as this animation has played.
			canaim = true;      // This resets the ability to aim.
			inventory.CanSwitch = true;
			playercontrol.canclimb = true;
		}

		// Flashes the 'muzzle' fx, when it is being fired.
		IEnumerator<float> flashthemuzzle()
		{
			// Randomises the z axis to give a lively feel of the fire instead of a static one.
			muzzle.transform.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0f, 360f));
			muzzle.gameObject.SetActive(true);                          // turns on the muzzle flash bject
			yield return Timing.WaitForSeconds(0.05f);                              // It's a flash, so turns it off faster.
			muzzle.gameObject.SetActive(false);              // Turns the muzzle flash object off.
		}

		// Ooverridng the muzzle fx using a method and not a coroutine
		private void flashthemuzzleMethod()
		{
			// Randomises the z axis to give a lively feel of the fire instead of a static one.
			_tempMuzzleRotation.z = Random.Range(0f, 360f);
			muzzle.transform.localEulerAngles = _tempMuzzleRotation;
			muzzle.gameObject.SetActive(true);
		}

		// Set throw grenade coroutine fires the grenade thrower script, and for some reason, retracts the weapon during this.
		IEnumerator<float> setThrowGrenade()
		{
			// retracts the weapon
			retract = true;
			// retract makes Update block firing and aiming for the 0.5 s below.
			grenadethrower.gameObject.SetActive(true);      // Activates the grenade thrower
			if (thirdPersonAnimationController != null)
			{
				thirdPersonAnimationController.SetTrigger("GT");
			}
			grenadethrower.throwstuff();
			yield return Timing.WaitForSeconds(0.5f);           // Allows the grenade to be thrown and returns
			retract = false;
			// This is restored here because Update cleared canaim while retract was set.
			canaim = true;                  // Thus, we can aim after it is thrown.
			grenadethrower.gameObject.SetActive(false); ;      // Deactivates the grenade thrower
		}

		// Pickup ammo method calls this method w ith the supplied inventory ammo.
		private void pickAmmo(int inventoryAmmo)
		{
			// This replaces the reserve rather than adding to it.
			ammo = inventoryAmmo;
			inventory.UpdateCurrentWeaponAmmo(ammo);
		}

		public void ThrowGrenade()
		{
			// The inventory is told before the throw coroutine starts; its count drops once the grenade has left the hand.
			inventory.ThrowGrenade();

			Timing.RunCoroutine(setThrowGrenade().CancelWithDestroy(gameObject));
		}

		public bool HasAuthorityToUse { get; set; }
		public void SetPlayerAuthorityStatus(bool isLocal)
		{
			HasAuthorityToUse = isLocal;
		}

		public void InitializePlayerAuthority()
		{
			HasAuthorityToUse = true;
		}

		public void UpdateDamage(float damageReceived)
		{
			damage = damageReceived;
		}
		public void UpdateClipSize(int clipSizeReceived)
		{
			clipSize = clipSizeReceived;
		}

		public void SetReferences(System.Collections.Generic.List<Component> references)
		{
			// The list order is a contract: index 0 must be the Animation, index 1 the default
			// clip Transform, and the last entry the clip model. Otherwise the casts throw. With
			// only two entries the last is the default clip itself.
			myanimation = (Animation) references[0];
			defaultGunClipTransform = (Transform)references[1];

			GameObject modelObj = references[references.Count - 1].gameObject;
			// worldPositionStays is false, then the local pose is zeroed so the model sits exactly
			// on gunClipTransform. A null gunClipTransform moves it to the scene root.
			modelObj.transform.SetParent(gunClipTransform, false);
			modelObj.transform.localPosition = Constants.vector3Zero;
			modelObj.transform.localRotation = Constants.quaternionIdentity; 
		}
	}
}
