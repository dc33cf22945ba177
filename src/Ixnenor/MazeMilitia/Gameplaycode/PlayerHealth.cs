/*
 * Tracks a player's health and kevlar armour, applies incoming damage and regeneration, and turns
 * a drop to zero into a death. Damage enters through Damage or TakeDamage and is split between
 * kevlar and health. It then passes through the Health and KevlarHealth setters, which clamp the
 * values and call HealthChanged or KevlarHealthChanged. HealthChanged raises healthValueChanged,
 * kills the player when health first falls to 0.5 or below, and credits the shooter. Only the
 * local player or an AI applies damage, changes are sent to others through the Mediator, and the
 * public getters scale the raw values to a 0 to 100 range.
 */
using com.ixnenor.mazemilitia;
using torrelio.ui.mazemilitia;
using MovementEffects;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Player health.
    /// </summary>
    public class PlayerHealth : MonoBehaviour, IPlayerHealthParticipant {

        public PlayerManager playerManager;

        public bool hasKevlar = false;

        public System.Action<bool> healthValueChanged;

        public System.Action kevlarHealthValueChanged;

        /// <summary>
        /// Last hit received, stored on every TakeDamage call even for remote players.
        /// HealthChanged and GetLastAmmoShooter read it to find the killer and the headshot flag.
        /// </summary>
        private DamageParameters _damageParameters;

        /// <summary>
        /// Death latch: true while health stays at 0.5 or below, so a repeated zero update does not
        /// kill the player again. It rearms when health goes back above 0.5.
        /// </summary>
        private bool _onceHealthGotZero = false;

        /// <summary>
        /// true if player is an AI
        /// </summary>
        [SerializeField]
        private bool _isAi = false;

        private bool _isLocalPlayer = true;

        //Holds health.
        private float _health = 100;

        private float _kevlarHealth = 100;

        /// <summary>
        /// if health is 0 then it could be cheating or desynch so data is sent again.
        /// </summary>
        public int noOfTimeHealthZeroCall = 3;

        /// <summary>
        /// Raw health at the last regeneration notification in LateUpdate.
        /// </summary>
        private float _lastHealth = 100;

        public float maxHealth;

        public float maxKevlarHealth;

        /// <summary>
        /// Holds 100 / maxHealth, set in Start and IncreaseHealthBy. It is zero until Start runs,
        /// so Health reads 0 before that.
        /// </summary>
        private float _healthPercentage;
        
        private float _kevlarHealthPercentage;

        /// <summary>
        /// Share of the hit that still reaches health when kevlar absorbs it.
        /// </summary>
        public float kevlarFactorOnHealthReduction = 0.4f;

        /// <summary>
        /// Minimum change from _lastSentHealth that marks a new value for sending.
        /// </summary>
        public float allowedDifference = 5f;
        private float _lastSentHealth;

        /// <summary>
        /// Set by the Health setter and cleared by TakeDamage once the value has been sent.
        /// </summary>
        private bool _sendData = false;

        /// <summary>
        /// Scales the raw value to 0 to 100. With maxHealth 150 and raw health 75, Health returns
        /// 75 * (100/150) = 50.
        /// </summary>
        public float Health {
            get {
                return _health * _healthPercentage;
            }
            // Takes a raw value. If 80 was last sent, a new value of 77 is within 5 and is not
            // marked, but 74 is. The send check uses the unclamped value, and the clamp to 0
            // through maxHealth follows it.
            private set {
                _health = value;
                if (FastImplementations.Abs(_lastSentHealth - value) >= allowedDifference || value <= 0) {
                    _sendData = true;
                }
                if (_health <= 0) {
                    _health = 0;
                }
                else if (_health > maxHealth) {
                    _health = maxHealth;
                }
                if (_sendData) {
                    _lastSentHealth = _health;
                }
                HealthChanged();
            }
        }

        /// <summary>
        /// Scaled the same way as Health, using 100 / maxKevlarHealth. The setter zeroes anything
        /// at or below 0.5 and caps the value at maxKevlarHealth.
        /// </summary>
        public float KevlarHealth {
            get {
                return _kevlarHealth * _kevlarHealthPercentage;
            }
            set {
                _kevlarHealth = value;
                if (_kevlarHealth <= 0.5f) {
                    _kevlarHealth = 0;
                }
                else if (_kevlarHealth > maxKevlarHealth) {
                    _kevlarHealth = maxKevlarHealth;
                }
                KevlarHealthChanged();
            }
        }

        public PlayerHealthMediator Mediator { get;  set; }

        public bool IsAI
        {
            get { return _isAi; }
            set { _isAi = value; }
        }

        private void OnHealthValueChanged(bool showDamage = true) {
            if (healthValueChanged != null) {
                healthValueChanged(showDamage);
            }
        }

        private void OnKevlarHealthValueChanged() {
            if (kevlarHealthValueChanged != null) {
                kevlarHealthValueChanged();
            }
        }

        /// <summary>
        /// Add more health on using med kit
        /// </summary>
        public void MedKitUsed() {
            // Adds to the raw value without using the Health setter. Nothing is sent, no clamp or
            // death check runs, and listeners get showDamage false. LateUpdate later caps the
            // value at maxHealth for a living local player.
            _health += UpdateChecker.Instance.MedKitHealth;
            OnHealthValueChanged(false);
        }

        /// <summary>
        /// Sets health on runtime(On Power Use)
        /// </summary>
        public void SetHealth(float health) {
            // Unlike the setter, this stores the value unclamped and never marks it for sending.
            if (health != _health) {
                _health = health;
                HealthChanged();
            }
        }

        /// <summary>
        /// Sets kevlar health on power up.
        /// </summary>
        /// <param name="health"></param>
        public void SetKevlarHealth(float health) {
            _kevlarHealth = health;
            KevlarHealthChanged();
        }

        public void SetLastAmmoShooter(int lastShooterId) {
            
        }

        #region Player events

        public void OnPlayerDied()
        {
            enabled = false;
        }

        public void OnGameRestart()
        {
            ResetHealth();
            enabled = true;
        }

        public void OnPlayerSpawned()
        {
            OnGameRestart();
        }

        #endregion

        #region Utilityff


        //Returns the game object of the last person who has shot this player
        public GameObject GetLastAmmoShooter()
        {
            // The self-inflicted damage type and a hit with no source both resolve to this
            // player's own object, which HealthChanged treats as no killer.
            if(_damageParameters.damageType == DamageParameters.DamageType.khudkushi)
                return gameObject;
            return _damageParameters.originalSource!= null ? _damageParameters.originalSource.gameObject : gameObject;
        }

        #endregion

        public void SetDamageParams(DamageParameters damageParameters)
        {
            _damageParameters = damageParameters;
        }

        public DamageParameters GetDamageParameters()
        {
            return _damageParameters;
        }
        
        //On fanatic, take full damage due to explosion.
        public void TakeFullDamage()
        {
            // Goes through the Health setter, so the death path in HealthChanged runs. No health
            // packet is sent from here.
            if (IsLocalPlayer())
            {
                Health = 0;
            }

        }

        /// <summary>
        /// The "Damage" message that shots and hazards send to a player's object: the hit, less what
        /// the player's item bonuses take off, is taken.
        /// </summary>
        public void Damage(DamageParameters damageParameters)
        {
            // The damage handler's result replaces the raw damage before it is applied.
            damageParameters.damage = playerManager.damageHandler.GetDamage(damageParameters);
            TakeDamage(damageParameters);
        }

        public void TakeDamage(DamageParameters damageParameters)
        {
            // Stored before the ownership check, so remote copies also know the last hit.
            SetDamageParams(damageParameters);
            if (IsLocalPlayer() || IsAI)
            {
                if (playerManager.IsAlive())
                {
                    // Kevlar absorbs a hit only while the propack is available, armour is above
                    // 0.5, and detectedAccessoryNo is not 3. For example, a 30 hit on 100 kevlar
                    // leaves 70 kevlar and takes 30 * 0.4 = 12 off health.
                    if (playerManager.propackEffector.IsProPackAvailable() && KevlarHealth > 0.5f && damageParameters.detectedAccessoryNo != 3)
                    {
                        KevlarHealth = _kevlarHealth - damageParameters.damage;
                        SendPlayerKevlarHealthData(KevlarHealth <= 0.5f ? 0 : KevlarHealth);
                        damageParameters.damage *= kevlarFactorOnHealthReduction;
                    }
                    Health = _health - damageParameters.damage;
                    if (_sendData)
                    {
                        // Sends the scaled value truncated to a byte. A value of 0.5 or below is
                        // sent as 0, which SendPlayerHealthData repeats.
                        SendPlayerHealthData((byte) (Health <= 0.5f ? 0 : Health));
                        _sendData = false;
                    }
                }
            }
        }

        public bool IsLocalPlayer()
        {
            return Mediator.IsLocalPlayer();
        }

        /// <summary>
        /// Above 0.5 the value is sent once. Otherwise a coroutine sends 0 noOfTimeHealthZeroCall
        /// times, 0.2 seconds apart, and is cancelled when this object is destroyed.
        /// </summary>
        public void SendPlayerHealthData(float health) {
            if (health > 0.5f) {
                Mediator.SendPlayerHealthData(health);
            }
            else if(health <= 0.5f) {
                MovementEffects.Timing.RunCoroutine(SendZeroHealthRepeatation().CancelWithDestroy(gameObject));
            }
        }

        private IEnumerator<float> SendZeroHealthRepeatation() {
            int count = 1;
            while (count <= noOfTimeHealthZeroCall) {
                Mediator.SendPlayerHealthData(0);
                count += 1;
                yield return Timing.WaitForSeconds(0.2f);
            }
            yield return Timing.WaitForSeconds(0.2f);
        }

        public void SendPlayerKevlarHealthData(float health) {
            Mediator.SendPlayerKevlarHealthData(health);
        }

        public void SendLastShooterName(int lastAmooShooterId) {
            Mediator.SendLastShooterName(lastAmooShooterId);
        }

        public void IncreaseHealthBy(float percentages) {
            // For example, maxHealth 100 with 20 percent gives 120. Health is refilled and the
            // scale becomes 100/120, so Health still reads 100.
            maxHealth *= (1 + (percentages) / 100f);
            _health = maxHealth;
            CalculateHealthPercentage();
        }

        public void IncreaseHealthByValue(float value) {
            // value is a percentage of maxHealth. With maxHealth 120, value 10 adds 12, then the
            // setter clamps the result and may mark it for sending.
            _health += value * maxHealth / 100;
            Health = _health;
        }

        public void IncreaseKevlarHealthBy(float percentages) {
            maxKevlarHealth *= (1 + (percentages) / 100f);
            _kevlarHealth = maxKevlarHealth;
            CalculateKevlarHealthPercentage();
        }

        /// <summary>
        /// The event fires first, before the death check zeroes the raw value.
        /// </summary>
        private void HealthChanged() {
            OnHealthValueChanged(true);
            if (_onceHealthGotZero) {
                _onceHealthGotZero = _health <= 0.5f;
            }
            else {
                _onceHealthGotZero = _health <= 0.5f;
                if (_onceHealthGotZero) {
                    _health = 0;
                    // The headshot flag is true when the last hit's accessory number equals
                    // DamageHandler.HeadAccessory.
                    playerManager.MakePlayerDead(_damageParameters.detectedAccessoryNo == DamageHandler.HeadAccessory);
                    // The killer is looked up by GameObject name, which PlayerId sets to the
                    // UniqueId. A hazard's object is no player, so its death credits nobody.
                    if (GetLastAmmoShooter() && GetLastAmmoShooter() != gameObject) {
                        playerManager.playerObjectProvider
                            .GetPlayer(GetLastAmmoShooter().name)
                            ?.YouKilledEnemy(transform, _damageParameters.detectedAccessoryNo == DamageHandler.HeadAccessory);
                    }
                }
            }
        }

        private void KevlarHealthChanged() {
            // Only the local player caps armour, drops it to 0 once health is 0.5 or below, and
            // raises kevlarHealthValueChanged.
            if (IsLocalPlayer()) {
                if (_kevlarHealth > maxKevlarHealth) {
                    _kevlarHealth = maxKevlarHealth;
                }
                else if (_health <= 0.5f) {
                    _kevlarHealth = 0;
                }
                OnKevlarHealthValueChanged();
            }

            if (_kevlarHealth <= 0.5f) {
                _kevlarHealth = 0;
            }
        }

        //Reset's health value.
        private void ResetHealth() {
            // Uses the setters, so the values are clamped, HealthChanged rearms the death latch,
            // and both change events fire.
            Health = maxHealth;
            KevlarHealth = maxKevlarHealth;
        }

        private void CalculateHealthPercentage() {
            _healthPercentage = 100 / maxHealth;
        }

        private void CalculateKevlarHealthPercentage() {
            _kevlarHealthPercentage = 100 / maxKevlarHealth;
        }

        private void Awake() {
            PlayerHealthMediator.CreateInstance(this);
        }

        private IEnumerator Start()
        {
            // The maximums and scale factors are set here, not in Awake, so Health and
            // KevlarHealth read 0 until this runs.
            maxHealth = UpdateChecker.Instance.MaxHealth;
            maxKevlarHealth = 100;
            _health = maxHealth;
            _kevlarHealth = maxKevlarHealth;
            _lastHealth = maxHealth;
            CalculateHealthPercentage();
            CalculateKevlarHealthPercentage();
            // Subscribes to game restarts only after a two second wait, so a restart before then
            // is not seen.
            yield return new WaitForSeconds(2);
            GameManager.gameRestart += OnGameRestart;
        }

        private void LateUpdate() {
            // Regeneration runs only for a living local player with health above 0.5, at
            // healthIncreaseFactor per second.
            if (IsLocalPlayer() && playerManager.IsAlive() && _health > 0.5f) {
                _health += Time.deltaTime * DataManager.Instance.healthIncreaseFactor;
                if (_health > maxHealth) {
                    _health = maxHealth;
                }
                // Listeners are called only after health moves more than 1 from the last notified
                // value, or while it is at maxHealth.
                if (_health - _lastHealth > 1 || _health - _lastHealth < -1 || _health == maxHealth)
                {
                    _lastHealth = _health;
                    OnHealthValueChanged(false);
                }
            }
        }

        private void OnDestroy() {
            GameManager.gameRestart -= OnGameRestart;
        }

        /// <summary>
        /// After 0.5 seconds, sets raw health to 100 regardless of maxHealth and raises no event.
        /// </summary>
        private IEnumerator<float> SetHealthAfterSomeTime() {
            yield return Timing.WaitForSeconds(0.5f);
            _health = 100;
        }
    }
}
