// The player's weapons: one for each gun of the weapon table, with the weapon script of its kind, the model whose parts
// it is handed, and the shared parts it points at (its shot, the inventory, the controller, the grenade thrower).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixnenor.MazeMilitia.Gameplaycode;
using PathologicalGames;
using torrelio.ui.mazemilitia;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>Each gun's weapon script and the parts of its model after its Animation, by the script's own order.</summary>
        static readonly Dictionary<string, (Type script, string[] parts, float range)> Kinds = new Dictionary<string, (Type, string[], float)>
        {
            { "Rifle", (typeof(blasterThirdPerson), new[] { "DefaultClip", "Clip" }, 100f) },
            { "Shotgun", (typeof(shotgunThirdPerson), new string[0], 30f) },
            { "Sniper", (typeof(sniperThirdPerson), new[] { "DefaultClip", "Clip" }, 300f) },
            { "Revolver", (typeof(revolverThirdPerson), new[] { "Bullet1", "Bullet2", "Bullet3", "Bullet4", "Bullet5", "Bullet6" }, 60f) },
            { "Minigun", (typeof(minigunThirdPerson), new[] { "DefaultClip", "Barrels", "Clip" }, 100f) },
            { "Rocket", (typeof(RPGThirdPerson), new[] { "Rocket", "Handle" }, 0f) },
            { "Launcher", (typeof(pulserThirdPerson), new[] { "DefaultClip", "Clip" }, 0f) },
            { "Bow", (typeof(sluggerThirdPerson), new[] { "DefaultClip", "Clip" }, 80f) },
            { "Shield", (typeof(shieldThirdPerson), new[] { "Shield" }, 30f) },
            { "Grenade", (typeof(throwgrenade), new string[0], 0f) }
        };

        /// <summary>The kind of each gun; the remote C4 and the medkit have no weapon script in the game.</summary>
        static readonly Dictionary<string, string> GunKinds = new Dictionary<string, string>
        {
            { "Remington", "Shotgun" }, { "Striker", "Shotgun" }, { "Saiga", "Shotgun" },
            { "TsKIBS00SVU", "Sniper" }, { "50Caliber", "Sniper" }, { "SpecialTsKIBS00SVU", "Sniper" },
            { "357Magnum", "Revolver" }, { "Special357Magnum", "Revolver" }, { "M61Vulcan", "Minigun" }, { "RPG7", "Rocket" },
            { "MK3A1", "Launcher" }, { "TwinBarrelM79", "Launcher" }, { "SpecialTwinBarrel", "Launcher" },
            { "CompoundBow", "Bow" }, { "Crossbow", "Bow" }, { "TacticalShield", "Shield" }, { "FragGrenade", "Grenade" },
            { "RemoteC4", null }, { "Medkit", null }
        };

        /// <summary>The match's pool of bullets, shells, projectiles and explosions.</summary>
        static SpawnPool BulletPool()
        {
            SpawnPool pool = Object("Bullet").AddComponent<SpawnPool>();
            pool.poolName = "Bullet";
            return pool;
        }

        /// <summary>A pooled projectile that explodes: a rocket on contact, a grenade on its fuse, a remote C4 when set off.</summary>
        static GameObject Projectile<T>(string name) where T : Component
        {
            GameObject projectile = Object(name, typeof(Rigidbody));
            projectile.AddComponent<SphereCollider>().radius = 0.1f;
            Component script = projectile.AddComponent<T>();
            GameObject explosion = Engine.MakeAsset(Object(name + "Explosion", typeof(explosionForce)));
            if (script is rocket rocket)
            {
                rocket.myRigidbody = projectile.GetComponent<Rigidbody>();
                rocket.explosion = explosion;
                rocket.speed = 40f;
                rocket.forceMode = ForceMode.VelocityChange;
            }
            else
            {
                remotebomb bomb = (remotebomb)script;
                bomb.explosion = explosion.transform;
                bomb.radiusOfEffect = 8f;
                if (bomb is grenade)
                    bomb.waitdetonate = 3f;
            }
            return Engine.MakeAsset(projectile);
        }

        /// <summary>
        /// One weapon for each gun of the weapon table under the player's hands, the grenade thrower among them; the
        /// inventory and the weapon buttons on the player.
        /// </summary>
        static void Weapons(PlayerManager player, ThirdPersonAnimationController model)
        {
            WeaponManager weapons = player.weaponManager;
            player.gameObject.AddComponent<WeaponManagerUnet>();
            weaponselector inventory = weapons.weaponselector = player.gameObject.AddComponent<weaponselector>();
            inventory.weaponManager = weapons;
            inventory.aim = Panel(player.fpsCamera.gameObject, "Crosshair");
            (player.inputTrigger = player.gameObject.AddComponent<WeaponsInputTrigger>()).player = player;
            player.gameObject.AddComponent<BasicInputExample>().playerManager = player;
            player.fpsCamera.gameObject.AddComponent<camerarotate>();
            IKTargetSetter ik = model.gameObject.AddComponent<IKTargetSetter>();
            ik.aimIk = model.aimIk;
            ik.aimTransform = model.aimTargets;
            GameObject rocket = Projectile<rocket>("Rocket"), grenade = Projectile<grenade>("Grenade");
            weapons.remoteBomb = Projectile<remotebomb>("RemoteBomb");
            rocket.tag = Constants.PlayerBullet;

            List<Component> scripts = new List<Component>();
            foreach (WeaponUpgradeData gun in WeaponUpgradeDataHolder.Instance.weaponUpgradeDataList)
            {
                WeaponCommonProperties weapon = Add<WeaponCommonProperties>(model.rightHandWeapons.gameObject, gun.name, false);
                weapon.weaponName = gun.name;
                weapon.weaponId = gun.weaponId;
                string kind = GunKinds.TryGetValue(gun.name, out string named) ? named : "Rifle";
                if (kind == null)
                    continue;
                (Type script, string[] parts, float range) = Kinds[kind];
                GameObject part = Object(WeaponManager.ModelName, typeof(Animation), weapon.gameObject);
                foreach (string name in parts)
                    Object(name, null, part);
                weapon.gameObject.AddComponent<WeaponEventsRegister>().weaponManager = weapons;
                raycastfire firer = Add<raycastfire>(player.fpsCamera.gameObject, "Shot" + gun.name);
                Component functions = weapon.gameObject.AddComponent(script);
                Wire(functions, firer, inventory, player.fpsController, model, player);
                Set(functions, "range", range);
                Set(functions, "recoilCamera", player.fpsCamera.transform);
                Set(functions, "spineAimTransform", model.aimTargets);
                Set(functions, "leftHandWeapons", model.leftHandWeapons);
                Set(functions, "rightHandWeapons", model.rightHandWeapons);
                Set(functions, "ikSetter", ik);
                Set(functions, "ikTargetSetter", ik);
                Set(functions, "projectile", kind == "Grenade" ? grenade : rocket);
                // The chest layer's fire state lasts a tenth of a second at speed 1, and each gun sets that speed to its own
                // less the animator's compensator (0.1): with this speed the state lasts one shot at the table's fire rate.
                Set(functions, kind == "Shotgun" ? "fireAnimationStateSpeed" : "fireAnimSpeed", gun.defaultParameters.fireRate / 10f + 0.1f);
                // The shotgun, shield and revolver each swap in a controller of their own, with the same states here.
                foreach (string controller in new[] { "shotgunRuntimeAnimatorController", "shieldAnimatorController", "revolverRuntimeAnimatorController" })
                    Set(functions, controller, Resources.Load<RuntimeAnimatorController>("Animators/ThirdPerson"));
                if (functions is throwgrenade thrower)
                    (thrower.grenadeEventRegister = weapon.gameObject.AddComponent<GrenadeEventRegister>()).thrower = thrower;
                scripts.Add(functions);
            }
            throwgrenade grenadeThrower = scripts.OfType<throwgrenade>().Single();
            foreach (Component script in scripts)
            {
                Set(script, "grenadethrower", grenadeThrower);
                // Each sound is the clip of its field's name ("fireSound", "servosound"); the art is blank.
                foreach (FieldInfo sound in script.GetType().GetFields().Where(f => f.FieldType == typeof(string) && f.Name.EndsWith("Sound", StringComparison.OrdinalIgnoreCase)))
                    sound.SetValue(script, sound.Name);
                Blanks.Fill((MonoBehaviour)script);
            }
        }

        /// <summary>Points each of the component's inspector fields whose type one of the values has at that value.</summary>
        static void Wire(Component target, params Component[] values)
        {
            foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
                    continue;
                Component value = values.FirstOrDefault(v => field.FieldType.IsInstanceOfType(v) && field.FieldType.Assembly != typeof(GameObject).Assembly);
                if (value != null)
                    field.SetValue(target, value);
            }
        }

        /// <summary>Sets the component's field of that name, if it has one, to the value in the field's own type.</summary>
        static void Set(Component target, string name, object value)
        {
            FieldInfo field = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field == null)
                return;
            if (value is GameObject go && field.FieldType == typeof(Transform))
                value = go.transform;
            if (value is Component c && field.FieldType == typeof(GameObject))
                value = c.gameObject;
            if (field.FieldType.IsInstanceOfType(value))
                field.SetValue(target, value);
        }
    }
}
