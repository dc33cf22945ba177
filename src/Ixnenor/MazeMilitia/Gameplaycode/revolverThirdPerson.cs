/*
 * Drives a six-shot revolver on the player's own side and mirrors its shots on remote copies. Each
 * frame Update reads one-frame input flags (cleared at its end), picks aim or hip spread, shows
 * the cylinder rounds and then fires, reloads or throws a grenade. fire and reload first check the
 * third-person animator's chest layer so they never restart mid-shot or mid-reload. The setreload
 * coroutine loads rounds one at a time, moving each from the reserve into the clip and pushing the
 * counts to the inventory. Enabling and disabling swap the third-person animator controller to the
 * revolver one and back.
 */
using UnityEngine;
using System.Collections.Generic;
using MovementEffects;
using Ixnenor.MazeMilitia.Gameplaycode;
using Ixnenor.MazeMilitia.Network;

namespace Ixnenor.MazeMilitia.Gameplaycode {

public partial class revolverThirdPerson : MonobehaviorBase, IWeaponFunctions {

	public float speed = 1;

	public string fireSound;
	public string toreloadSound;
	public string readySound;
	public string reloadonceSound;
	public string reloadlastSound;

	public int projectilecount = 1;

	public Transform bullet1;
	public Transform bullet2;
	public Transform bullet3;
	public Transform bullet4;
	public Transform bullet5;
	public Transform bullet6;

	/// <summary>
	/// Number of cylinder rounds shown by Update; expected to stay between 0 and 6.
	/// </summary>
	private int bulletactivator = 6;

	/// <summary>
	/// Spread handed to the firer each frame, switched between spreadNormal and spreadAim in
	/// Update.
	/// </summary>
	private float inaccuracy = 0.02f;
	public float spreadNormal = 0.08f;
	public float spreadAim = 0.02f;
	public float force = 500;
	public float damage = 50;
	public float range;

	public float smoothdamping = 2;
	public float recoil = 10;

	public AnimationClip fireAnim;
	public float fireAnimSpeed = 1.1f;
	public AnimationClip toreloadAnim;
	public AnimationClip reloadonceAnim;
	public AnimationClip reloadlastAnim;
	public AnimationClip readyAnim;
	public AnimationClip hideAnim;

	public GameObject shell;
	public Transform shellPos;
	public float shellejectdelay;

	public int ammo = 200;
	public int currentammo = 20;
	public int clipSize = 20;

	public Transform muzzle;

	public Camera weaponcamera;

	public Transform recoilCamera;

	public float runXrotation = 20;
	public float runYrotation;
	private Vector3 runposition = Vector3.zero;

	public float perBulletReloadTime = 0.6f;
	public float extraReloadTime = 2.1f;

	private bool canaim = true;
	private bool canfire = true;
	private bool canreload = true;
	/// <summary>
	/// Set only while a grenade throw runs; while true Update blocks firing and aiming.
	/// </summary>
	private bool retract;
	private bool isreloading;

	public throwgrenade grenadethrower;
	public raycastfire weaponfirer;
	public playercontroller playercontrol;
	public weaponselector inventory;

	private camerarotate cameracontroller;

	private Animation myanimation;

	public ThirdPersonAnimationController thirdPersonAnimationController;
	public RuntimeAnimatorController defaultRuntimeAnimatorController;
	public RuntimeAnimatorController revolverRuntimeAnimatorController;
	/// <summary>
	/// Hashes of chest-layer states; fire and reload refuse to start while the animator is in the
	/// fire or reload state.
	/// </summary>
	private int trooperFireHash = Animator.StringToHash("ChestLayer.trooperFire");
	private int trooperReloadHash =	Animator.StringToHash("ChestLayer.trooperReload");
	private int trooperReloadStartHash = Animator.StringToHash("ChestLayer.trooperReloadStart");

	public float fireAnimationStateSpeed = 1f;
	public float reloadAnimationStateSpeed = 1f;
	public float reloadOnceAnimationStateSpeed = 1f;
	public float reloadEndAnimationStateSpeed = 1f;
	public float thirdPersonAnimationSpeedCompensator = 0.1f;

	private AnimatorStateInfo _currentAnimtionStateInfo;

	public bool FireInput { get; set; }

	public bool ReloadInput { get; set; }

	public bool ThrowGrenadeInput { get; set; }

	public bool AimInput { get; set; }

	/// <summary>
	/// Seeds the shared weapon properties with this gun's counts and damage and registers this
	/// object as their weapon functions. Every pose target starts at the current local position.
	/// </summary>
	private void Awake()
	{
		var weaponCommonProperties = this.GetComponent<WeaponCommonProperties>();
		weaponCommonProperties.SetAmmoCount(currentammo, ammo);
		weaponCommonProperties.Damage = damage;
		weaponCommonProperties.RegisterWeaponFunctions(this);
		
		normalposition = myTransform.localPosition;
		aimposition = normalposition;
		retractPos = normalposition;
		runposition = normalposition;
		cameracontroller = recoilCamera.GetComponent<camerarotate>();
	}

	private void OnDestroy()
	{
		if(this.GetComponent<WeaponCommonProperties>() != null)
		{
			this.GetComponent<WeaponCommonProperties>().ammoCountUpdated -= UpdateAmmoCount;
		}
	}

	public void UpdateAmmoCount(int currentAmmo, int totalAmmo)
	{
		currentammo = currentAmmo;
		ammo = totalAmmo;
	}

	/// <summary>
	/// myanimation comes from SetReferences, so that call must come before Start or the Stop call
	/// fails.
	/// </summary>
	private void Start () {
		
		startingLocalRotation = myTransform.eulerAngles;
		myanimation.Stop ();
		
		onstart ();
	}

	private void GetDefaultRunTimeAnimatorController()
	{
		defaultRuntimeAnimatorController = thirdPersonAnimationController.overrideController;
	}

	/// <summary>
	/// Plays the fire clip at its last frame and samples it so the first-person model rests in the
	/// pose the clip ends on. The controller swap is delayed 0.05 s rather than done at once.
	/// </summary>
	private void OnEnable()
	{
		if(myanimation != null)
		{
			myanimation.Play(fireAnim.name);
			myanimation[fireAnim.name].normalizedTime = 1;
			myanimation.Sample();
		}

		if(_isGrenadeThrowing)
		{
			_isGrenadeThrowing = false;
		}

		this.InvokeActionCancelOnDestroy(ChangeAnimation, 0.05f);
	}

	/// <summary>
	/// Saves the character's current override controller as the default before swapping. The
	/// inequality check keeps a second call from saving the revolver controller as the default.
	/// </summary>
	private void ChangeAnimation()
	{
		if(thirdPersonAnimationController != null)
		{
			if(thirdPersonAnimationController.animator.runtimeAnimatorController != revolverRuntimeAnimatorController)
			{
				GetDefaultRunTimeAnimatorController();
				thirdPersonAnimationController.SetRuntimeAnimatorController(revolverRuntimeAnimatorController);
			}
		}
	}

	/// <summary>
	/// Skipped during a grenade throw, so the revolver controller and its speeds stay in place
	/// while the thrower is active.
	/// </summary>
	private void OnDisable()
	{
		if(thirdPersonAnimationController != null && !_isGrenadeThrowing)
		{
			thirdPersonAnimationController.SetRuntimeAnimatorController(defaultRuntimeAnimatorController);
			thirdPersonAnimationController.SetFloat(Constants.ReloadAnimationSpeedId, 1);
			thirdPersonAnimationController.SetFloat(Constants.FireAnimationSpeedId, 1);
		}
	}

	/// <summary>
	/// Only the owning player runs input here; remote copies are driven through fire and reload
	/// directly.
	/// </summary>
	private void Update ()
	{
		if (!this.HasAuthorityToUse)
			return;

		if (ReloadInput && currentammo != clipSize && ammo > 0) {
			reload ();
		}

		// Throws are limited to one per second of level time and need at least one grenade in the
		// inventory.
		if (ThrowGrenadeInput && inventory.grenade > 0 && Time.timeSinceLevelLoad > inventory.lastGrenade + 1f) {
			inventory.lastGrenade = Time.timeSinceLevelLoad;
			ThrowGrenade ();
		}

		weaponfirer.Inaccuracy = inaccuracy;

        if (retract)
        {
			canfire = false;
			canaim = false;
		}
		else
		{
			canfire = true;
			if (AimInput && canaim)
            {
				inaccuracy = spreadAim;
            }
			else
			{
				inaccuracy = spreadNormal;
			}
		}

		// Shows as many cylinder rounds as bulletactivator says, filling from bullet5/bullet6
		// outward. A value outside 0 to 6 matches no branch, so the rounds keep their last state.
		if (bulletactivator == 0) {
		
			bullet1.gameObject.SetActive (false);
			bullet2.gameObject.SetActive (false);
			bullet3.gameObject.SetActive (false);
			bullet4.gameObject.SetActive (false);
			bullet5.gameObject.SetActive (false);
			bullet6.gameObject.SetActive (false);
		}

		else if (bulletactivator == 1) {
			
			bullet1.gameObject.SetActive (false);
			bullet2.gameObject.SetActive (false);
			bullet3.gameObject.SetActive (false);
			bullet4.gameObject.SetActive (false);
			bullet5.gameObject.SetActive (true);
			bullet6.gameObject.SetActive (false);
		}

		else if (bulletactivator == 2) {
			
			bullet1.gameObject.SetActive (false);
			bullet2.gameObject.SetActive (false);
			bullet3.gameObject.SetActive (false);
			bullet4.gameObject.SetActive (false);
			bullet5.gameObject.SetActive (true);
			bullet6.gameObject.SetActive (true);
		}

		else if (bulletactivator == 3) {
			
			bullet1.gameObject.SetActive (false);
			bullet2.gameObject.SetActive (false);
			bullet3.gameObject.SetActive (true);
			bullet4.gameObject.SetActive (false);
			bullet5.gameObject.SetActive (true);
			bullet6.gameObject.SetActive (true);
		}

		else if (bulletactivator == 4) {
			
			bullet1.gameObject.SetActive (false);
			bullet2.gameObject.SetActive (false);
			bullet3.gameObject.SetActive (true);
			bullet4.gameObject.SetActive (true);
			bullet5.gameObject.SetActive (true);
			bullet6.gameObject.SetActive (true);
		}

		else if (bulletactivator == 5) {
			
			bullet1.gameObject.SetActive (false);
			bullet2.gameObject.SetActive (true);
			bullet3.gameObject.SetActive (true);
			bullet4.gameObject.SetActive (true);
			bullet5.gameObject.SetActive (true);
			bullet6.gameObject.SetActive (true);
		}

		else if (bulletactivator == 6) {
			
			bullet1.gameObject.SetActive (true);
			bullet2.gameObject.SetActive (true);
			bullet3.gameObject.SetActive (true);
			bullet4.gameObject.SetActive (true);
			bullet5.gameObject.SetActive (true);
			bullet6.gameObject.SetActive (true);
		}


		// With an empty clip and no reserve, a fire press only plays the dry-fire sound. With a
		// reserve left, a reload starts on its own.
		if (currentammo == 0 || currentammo <= 0) {
			if (ammo <= 0) {
				canfire = false;
				canreload = false;
				if(FireInput)
				AudioManager.Instance.PlaySFXIfNotPlaying("dryfire", myTransform, 100f);
			} else {
				canreload = true;
				reload ();
			}
		}

		// While reloading or unable to fire, the aim display is hidden.
		if (!isreloading && canfire) {
			if (FireInput) {
				fire ();
			}
		}
		else
		{
			inventory.ShowAim(false);
		}

		FireInput = false;
		ReloadInput = false;
		ThrowGrenadeInput = false;
		AimInput = false;
	}

	public void doRetract ()
	{
		
	}

	/// <summary>
	/// Pushes this gun's stats into the shared firer, since it may hold another weapon's values. A
	/// reload that was running when the weapon was put away is started again; otherwise the ready
	/// clip plays.
	/// </summary>
	private void onstart ()
	{
		weaponfirer.Inaccuracy = inaccuracy;
		weaponfirer.damage = damage;
		weaponfirer.Range = range;
		weaponfirer.force = force;
		weaponfirer.projectilecount = projectilecount;

		inventory.InitCurrentWeaponAmmo (ammo);
		inventory.ShowAim (false);

		myanimation.Stop ();
		if (isreloading) {
			reload ();
		} else {
			AudioManager.Instance.PlaySFX (readySound, myTransform, 100f);
			myanimation.Play (readyAnim.name);
			canaim = true;
			canfire = true;
		}
	}

	/// <summary>
	/// Remote copies skip the animator-state check and always show the shot. With the third-person
	/// compensator the character plays slightly slower: 1 × 1.1 − 0.1 = 1.0.
	/// </summary>
	public void fire ()
	{
		_currentAnimtionStateInfo = this.thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);

		var canFire = ((_currentAnimtionStateInfo.fullPathHash != trooperFireHash &&  _currentAnimtionStateInfo.fullPathHash != trooperReloadHash) || !this.HasAuthorityToUse);
		if(canFire)
        {
			if (currentammo <= 0 && this.HasAuthorityToUse) {
				reload ();
				return;
			}

			float cameraImpulse;
		
			cameraImpulse = UnityEngine.Random.Range (-0.05f, -0.01f);

			cameracontroller.dorecoil (recoil);

			flashthemuzzleMethod();

			weaponfirer.fire ();
			AudioManager.Instance.PlaySFX (fireSound, myTransform, 100f);

			myanimation [fireAnim.name].speed = (this.fireAnimationStateSpeed * fireAnimSpeed);
			myanimation.Play (fireAnim.name);
			if (this.thirdPersonAnimationController != null) {
				this.thirdPersonAnimationController.SetFloat(Constants.FireAnimationSpeedId, ((this.fireAnimationStateSpeed * this.fireAnimSpeed) - this.thirdPersonAnimationSpeedCompensator));
				this.thirdPersonAnimationController.SetTrigger("Fire");
			}

			currentammo--;

			inventory.CurrentAmmo = currentammo;
		}
	}

	/// <summary>
	/// The reload time given to the shared properties counts only the rounds that will really fit.
	/// Example: clipSize 20, currentammo 14, ammo 3 gives min(6, 3) = 3 rounds, so 3 × 0.6 + 2.1 =
	/// 3.9 s.
	/// </summary>
	public void reload ()
	{
		_currentAnimtionStateInfo = this.thirdPersonAnimationController.animator.GetCurrentAnimatorStateInfo(1);

		var canReload = ((_currentAnimtionStateInfo.fullPathHash != trooperFireHash &&  _currentAnimtionStateInfo.fullPathHash != trooperReloadHash) || !this.HasAuthorityToUse);
		if(canReload)
        {
			// The isreloading check keeps a second coroutine from starting while one is running.
			if (canreload && !isreloading) {
				int bulletsToBeReloaded = Mathf.Min(clipSize - currentammo, ammo); //bullets that has to be added back to the clip
				GetComponent<WeaponCommonProperties> ().reloadTime = bulletsToBeReloaded * perBulletReloadTime + extraReloadTime;
				inventory.ReloadWeapon ();
				Timing.RunCoroutine (setreload().CancelWithDestroy(gameObject));
			}
		}
	}

	public void doNormal ()
	{
		onstart ();
	}

	/// <summary>
	/// The shell count is read after the delay, so it uses currentammo as it stands at that moment.
	/// Shells are spawned only on the owning side.
	/// </summary>
	IEnumerator<float> ejectshell (float waitTime)
	{
		if (HasAuthorityToUse) {
			yield return Timing.WaitForSeconds (waitTime);

			for (int i = 0; i < clipSize - currentammo; i++) {
				PathologicalGames.PoolManager.Pools ["Bullet"].Spawn (shell, shellPos.transform.position, shellPos.transform.rotation);
			}
		}
	}

	/// <summary>
	/// Clip-change waits scale by (2 − speed), so a slower speed stretches them. With speed 0.8 and
	/// a 1 s clip the waits are 1.2 × 0.6 = 0.72 s and 1.2 × 0.4 = 0.48 s. Climbing, aiming and
	/// weapon switching stay locked until the closing clip ends.
	/// </summary>
	IEnumerator<float> setreload ()
	{
		isreloading = true;
		canaim = false;
		playercontrol.canclimb = false;
		inventory.CanSwitch = false;
		AudioManager.Instance.PlaySFX (toreloadSound, myTransform, 100f);
		myanimation [toreloadAnim.name].speed = reloadAnimationStateSpeed;
		myanimation.Play (toreloadAnim.name);
		if(this.thirdPersonAnimationController != null)
        {
			this.thirdPersonAnimationController.SetFloat(Constants.ReloadAnimationSpeedId, (this.reloadAnimationStateSpeed - this.thirdPersonAnimationSpeedCompensator));
			this.thirdPersonAnimationController.SetTrigger("Reload");
		}
	
		yield return Timing.WaitForSeconds (myanimation [toreloadAnim.name].length * (1f + (1f - reloadAnimationStateSpeed)) * 0.6f);
		Timing.RunCoroutine (ejectshell (shellejectdelay).CancelWithDestroy(gameObject));
		// Cylinder display starts from the rounds still loaded, then grows by one per loaded
		// round.
		bulletactivator = currentammo;
		yield return Timing.WaitForSeconds (myanimation [toreloadAnim.name].length * (1f + (1f - reloadAnimationStateSpeed)) * 0.4f);
		// Each pass loads one round, and the counts change only after that round's clip time.
		// Ending early therefore leaves the clip and reserve consistent.
		while (currentammo != clipSize && ammo >= 1)
		{
			myanimation [reloadonceAnim.name].speed = reloadAnimationStateSpeed;
			myanimation.Play (reloadonceAnim.name);

			if(this.thirdPersonAnimationController != null)
			{
				this.thirdPersonAnimationController.SetFloat("reloadOnceAnimationSpeed", (this.reloadOnceAnimationStateSpeed - this.thirdPersonAnimationSpeedCompensator));
				this.thirdPersonAnimationController.SetTrigger("ReloadOnce");
			}

			AudioManager.Instance.PlaySFX (reloadonceSound, myTransform, 100f);
			bulletactivator += 1;
			yield return Timing.WaitForSeconds (myanimation [reloadonceAnim.name].length * (1f + (1f - reloadAnimationStateSpeed)));
			ammo -= 1;
			currentammo += 1;
			inventory.CurrentAmmo = currentammo;
			inventory.UpdateCurrentWeaponAmmo(ammo);
		}

		AudioManager.Instance.PlaySFX (reloadlastSound, myTransform, 100f);
		myanimation [reloadlastAnim.name].speed = reloadAnimationStateSpeed;
		myanimation.Play (reloadlastAnim.name);
		if(this.thirdPersonAnimationController != null)
		{
			this.thirdPersonAnimationController.SetFloat("reloadEndAnimationSpeed", (this.reloadEndAnimationStateSpeed - this.thirdPersonAnimationSpeedCompensator));
			this.thirdPersonAnimationController.SetTrigger("ReloadEnd");
		}
		yield return Timing.WaitForSeconds (myanimation [reloadlastAnim.name].length * (1f + (1f - reloadAnimationStateSpeed)));
		playercontrol.canclimb = true;
		isreloading = false;
		canaim = true;
		inventory.CanSwitch = true;
	}

	/// <summary>
	/// Muzzle flash shown for 0.05 s at a random roll.
	/// </summary>
	IEnumerator<float> flashthemuzzle ()
	{
		muzzle.transform.localEulerAngles = new Vector3 (0f, 0f, UnityEngine.Random.Range (0f, 360f));
		muzzle.gameObject.SetActive (true);
		yield return Timing.WaitForSeconds (0.05f);
		muzzle.gameObject.SetActive (false);
	}

	private Vector3 _tempMuzzleRotation = Constants.vector3Zero;

	/// <summary>
	/// Turns the flash on with a random roll around z.
	/// </summary>
	private void flashthemuzzleMethod ()
	{
		_tempMuzzleRotation.z = UnityEngine.Random.Range (0f, 360f);
		muzzle.transform.localEulerAngles = _tempMuzzleRotation;
		muzzle.gameObject.SetActive (true);
	}

	/// <summary>
	/// Keeps firing and aiming blocked for 0.5 s while the grenade thrower object is active.
	/// </summary>
	IEnumerator<float> setThrowGrenade ()
	{
		retract = true;
		grenadethrower.gameObject.SetActive (true);
		_isGrenadeThrowing = true;
		if(this.thirdPersonAnimationController != null)
		{
			this.thirdPersonAnimationController.SetTrigger("GT");
		}
		grenadethrower.throwstuff ();
		yield return Timing.WaitForSeconds (0.5f);
		retract = false;
		canaim = true;
		grenadethrower.gameObject.SetActive (false);
	}

	/// <summary>
	/// Replaces the reserve count with the inventory's value and echoes it back.
	/// </summary>
	void pickAmmo (int inventoryAmmo)
	{
		ammo = inventoryAmmo;
		inventory.UpdateCurrentWeaponAmmo (ammo);
	}

	public void ThrowGrenade()
    {
		inventory.ThrowGrenade();
		Timing.RunCoroutine(this.setThrowGrenade().CancelWithDestroy(this.gameObject));
    }

	#region Multiplayer Authority And Synchronization

	private bool _isGrenadeThrowing = false;

	public bool HasAuthorityToUse { get; set; }
	
	/// <summary>
	/// Only the local player's copy gets authority, which gates input, auto-reload and shell
	/// spawning.
	/// </summary>
	public void SetPlayerAuthorityStatus(bool isLocal)
    {
		this.HasAuthorityToUse = isLocal;
    }

    public void InitializePlayerAuthority()
    {
        this.HasAuthorityToUse = true;
    }

    public void UpdateDamage(float damageReceived)
    {
        this.damage = damageReceived;
    }

    public void UpdateClipSize(int clipSizeReceived)
    {
        this.clipSize = clipSizeReceived;
    }

    #endregion

    #region Multiplayer Serialization And Dependency Injection

    /// <summary>
    /// Index order is fixed: 0 is the Animation, 1 to 6 are the cylinder rounds. A component of
    /// another type at an index throws InvalidCastException on the cast.
    /// </summary>
    public void SetReferences(List<Component> references)
    {
		this.myanimation = (Animation)references[0];
		this.bullet1 = (Transform)references[1];
		this.bullet2 = (Transform)references[2];
		this.bullet3 = (Transform)references[3];
		this.bullet4 = (Transform)references[4];
		this.bullet5 = (Transform)references[5];
		this.bullet6 = (Transform)references[6];
	}
    #endregion
}

}
