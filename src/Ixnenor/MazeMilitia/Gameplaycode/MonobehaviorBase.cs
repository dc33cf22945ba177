using System;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Base of the game's behaviours: a cached transform, and the pose values that the weapon and
    /// camera scripts share. Subclasses declare their own Awake, so nothing here relies on one.
    /// </summary>
    public class MonobehaviorBase : MonoBehaviour
    {
        private Transform _myTransform;

        public Transform myTransform
        {
            get { return _myTransform != null ? _myTransform : (_myTransform = transform); }
        }

        /// <summary>Raised when a weapon that the local player holds is used.</summary>
        public static event Action<MonobehaviorBase, Enums.EWeaponActionType> WeaponActionPerformed;

        // Weapon poses, in the weapon's local space.
        public Vector3 normalposition;
        public Vector3 aimposition;
        public Vector3 retractPos;
        [NonSerialized]
        public Vector3 runposition;
        protected Vector3 wantedrotation;
        protected Vector3 _tempLocalPosition;
        protected Vector3 _tempMuzzleRotation;
        protected Vector3 startingLocalRotation;
        protected Vector3 startingLocalRotaion;
        protected Vector3 gunclipStartingLocalPosition;
        public Vector3 reloadLocalPositionOfGunClip;
        public Vector3 barrelrotatedirection;

        // Working rotations and starting pose of gates, cameras and the look pitch.
        protected Quaternion currentRotation;
        protected Quaternion targetRotation;
        protected Quaternion _currentLocalRotation;
        protected Quaternion _targetLocalRotation;
        protected Vector3 _startingLocalPosition;
        protected Quaternion _startingLocalRotation;
        protected Vector3 _startingParentLocalPosition;
        protected Quaternion _startingParentLocalRotation;

        protected void notifyWeaponShoot(Enums.EWeaponActionType action)
        {
            if (WeaponActionPerformed != null)
            {
                WeaponActionPerformed(this, action);
            }
        }
    }
}
