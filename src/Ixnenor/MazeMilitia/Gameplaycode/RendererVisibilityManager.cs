/*
 * Each frame, decides whether any active body mesh of this player is being drawn by a camera and
 * copies that onto the player's highlighter flag. For players other than the local one, each
 * change is also sent to the local player. Animator and AimIK run only while the body is visible
 * and the player is alive. The mesh list is taken from the highlighter two frames after start.
 */
using System.Collections;
using System.Collections.Generic;
using MovementEffects;
using RootMotion.FinalIK;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class RendererVisibilityManager : MonoBehaviour
    {
        public Animator animator;
        public AimIK aimik;
        public PlayerManager player;

        private List<SkinnedMeshRenderer> bodySkins = new List<SkinnedMeshRenderer>();
        private bool _visible = true;

        private IEnumerator Start()
        {
            // Until these two frames pass, bodySkins is empty, so LateUpdate treats the body as
            // not visible.
            yield return null;
            yield return null;
            bodySkins = player.playerHighlighter.skinnedMeshes;
            animator.enabled = false;
            aimik.enabled = false;
        }

        private void LateUpdate()
        {
            // The result is an OR over non-null, active renderers only, so with none of them
            // active it stays false.
            _visible = false;
            for (int i = 0; i < bodySkins.Count; i++)
            {
                if (bodySkins[i] != null && bodySkins[i].gameObject.activeInHierarchy)
                {
                    _visible = _visible || bodySkins[i].isVisible;
                }
            }

            // Both branches fire only when the flag changes, so each notification is sent once per
            // transition, not every frame.
            if (_visible && !player.playerHighlighter.visible)
            {
                player.playerHighlighter.visible = true;
                if (GameManager.Instance && !player.IsLocalPlayer())
                {
                    Timing.RunCoroutine(MECExtensionMethods.CancelWithDestroy(SetAutoFireRequired(true), gameObject));
                }
            }
            else if (!_visible && player.playerHighlighter.visible)
            {
                player.playerHighlighter.visible = false;
                if (GameManager.Instance && !player.IsLocalPlayer())
                {
                    Timing.RunCoroutine(MECExtensionMethods.CancelWithDestroy(SetAutoFireRequired(false), gameObject));
                }
            }

            // While the player is not alive, the animator and AimIK keep whatever state they last
            // had.
            if (player.IsAlive() && animator.enabled != _visible)
            {
                animator.enabled = _visible;
                aimik.enabled = _visible;
            }
        }

        private IEnumerator<float> SetAutoFireRequired(bool required)
        {
            if (GameManager.Instance.LocalPlayer)
            {
                // The root object is passed so the receiver gets the whole player, not this child.
                GameManager.Instance.LocalPlayer.PlayerVisible(transform.root.gameObject, required);
            }
            yield break;
        }
    }
}
