/*
 * Animates the menu background camera. StartCameraRun opens the gate and tweens this object along
 * a spline through the children of path1ParentTransform over 12 seconds, turning it slowly. When
 * the tween ends, an endless coroutine tagged "mazeOrbit" spins the parent and eases the camera to
 * face it. A second path works the same way with the path-2 points. Awake gathers both point
 * arrays, and OnDestroy stops the orbit by its tag.
 */
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public partial class UIBackgroundCameraController : MonoBehaviour
    {
        public Transform myTransform;
        public Transform path1ParentTransform;
        public Transform path2ParentTransform;


        public GateController gateController;

        private LTSpline bezierPath;
        private LTSpline bezierPath2;


        public void StartCameraRun()
        {
            // The gate is opened before the run starts.
            gateController.OpenGate();
            RunOnBezierPath1();
        }


        void RunOnBezierPath1()
        {
            // Runs only the first time: once bezierPath is set, later calls do nothing.
            if (bezierPath == null)
            {
                bezierPath = new LTSpline(path1Points);
                LeanTween.move(
                    gameObject,
                    bezierPath,
                    12
                ).setOnUpdate(
                   (a) =>
                   {
                       // Turns the camera about Constants.vector3Down by 2 degrees per second,
                       // about 24 over the run.
                       myTransform.Rotate(Constants.vector3Down, Time.deltaTime * 2);
                   }
                ).setOnComplete(() =>
                {
                    Timing.RunCoroutine(RotateAroundMaze(), "mazeOrbit");

                });
            }
        }


        void RunOnBezierPath2()
        {
            // Has no guard, so each call starts a new tween. It also fills bezierPath, which
            // blocks any later RunOnBezierPath1.
            bezierPath = new LTSpline(path2Points);
            LeanTween.move(
                gameObject,
                bezierPath,
                12
            ).setOnUpdate(
               (a) =>
               {
                   myTransform.Rotate(Constants.vector3Down, Time.deltaTime * 6.5f);
               }
            ).setOnComplete(() =>
            {
                // Faces the parent before orbiting, so the ease toward the parent starts already
                // aligned.
                myTransform.LookAt(myTransform.parent);
                Timing.RunCoroutine(RotateAroundMaze(), "mazeOrbit");

            });
        }

        void Awake()
        {
            myTransform = transform;
            // Points come from world positions in sibling order, which sets the spline's route.
            path1Points = new Vector3[path1ParentTransform.childCount];
            for (int i = 0; i < path1ParentTransform.childCount; i++)
            {
                path1Points[i] = path1ParentTransform.GetChild(i).position;
            }
            path2Points = new Vector3[path2ParentTransform.childCount];
            for (int i = 0; i < path2ParentTransform.childCount; i++)
            {
                path2Points[i] = path2ParentTransform.GetChild(i).position;
            }
        }

        void Start()
        {

        }

        void OnDisable()
        {

        }

        void OnDestroy()
        {
            // Stops only the endless orbit, by its tag; the other coroutines run through Timing go
            // on.
            Timing.KillCoroutines("mazeOrbit");
        }

        IEnumerator<float> RotateAroundMaze()
        {
            // Rotating the parent carries this child camera around it at 4.5 degrees per second.
            // The forward vector eases toward the parent by a very small fraction each frame, and
            // the loop yields once per frame until its tag is killed.
            var parent = myTransform.parent;
            while (true)
            {
                parent.Rotate(Constants.vector3Down, Time.deltaTime * 4.5f);
                myTransform.forward = FastImplementations.V3Lerp(myTransform.forward,
                myTransform.parent.position - myTransform.position, (Time.deltaTime * 0.0007f));
                yield return 0;
            }
        }

    }

}
