using System;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

namespace SpineController
{
    /// <summary>
    /// Plays named states on the Spine skeleton of the same object (a SkeletonAnimation, or a
    /// SkeletonGraphic on UI objects) through its AnimationState. Each state name maps to an
    /// animation asset. Spine events of the skeleton are passed to eventCallBack by name.
    /// </summary>
    public class SkeletonAnimationHandle : MonoBehaviour
    {
        [Serializable]
        public class StateNameToAnimationReference
        {
            public string stateName;
            public AnimationReferenceAsset animation;
        }

        public List<StateNameToAnimationReference> statesAndAnimations = new List<StateNameToAnimationReference>();

        public Action<string> eventCallBack;

        /// <summary>
        /// The looping state last played with PlayAnimationForState; one-shots return to it.
        /// </summary>
        private StateNameToAnimationReference targetState;

        private Spine.AnimationState hookedState;

        private Spine.AnimationState State
        {
            get
            {
                Spine.AnimationState state = null;
                var skeletonAnimation = GetComponent<SkeletonAnimation>();
                if (skeletonAnimation != null)
                {
                    state = skeletonAnimation.AnimationState;
                }
                else
                {
                    var skeletonGraphic = GetComponent<SkeletonGraphic>();
                    if (skeletonGraphic != null)
                    {
                        state = skeletonGraphic.AnimationState;
                    }
                }
                if (state != null && state != hookedState)
                {
                    hookedState = state;
                    state.Event += OnSpineEvent;
                }
                return state;
            }
        }

        private void OnSpineEvent(Spine.TrackEntry trackEntry, Spine.Event e)
        {
            eventCallBack?.Invoke(e.Data.Name);
        }

        /// <summary>
        /// Plays the state's animation on the layer and returns the state entry, or null (and
        /// plays nothing) when the state is unknown.
        /// </summary>
        public StateNameToAnimationReference PlayAnimationForState(string stateName, int layerIndex = 0, bool loop = true)
        {
            var found = GetAnimationForState(stateName);
            if (found == null)
            {
                Debug.LogWarning(name + ": no animation state " + stateName);
                return null;
            }
            targetState = found;
            State.SetAnimation(layerIndex, found.animation.Animation, loop);
            return found;
        }

        public StateNameToAnimationReference GetAnimationForState(string stateName)
        {
            foreach (var entry in statesAndAnimations)
            {
                if (entry != null && entry.stateName == stateName)
                {
                    return entry;
                }
            }
            return null;
        }

        /// <summary>
        /// Plays the entry once; with returnToTarget the state last set by PlayAnimationForState
        /// loops again after it.
        /// </summary>
        public void PlayOneShot(StateNameToAnimationReference oneShot, int layerIndex, bool returnToTarget = true)
        {
            if (oneShot == null)
            {
                return;
            }
            var state = State;
            state.SetAnimation(layerIndex, oneShot.animation.Animation, false);
            if (returnToTarget && targetState != null)
            {
                state.AddAnimation(layerIndex, targetState.animation.Animation, true, 0f);
            }
        }

        /// <summary>
        /// The animation playing on layer 0, or null.
        /// </summary>
        public Spine.Animation GetCurrentAnimation()
        {
            var state = State;
            if (state == null)
            {
                return null;
            }
            var current = state.GetCurrent(0);
            return current == null ? null : current.Animation;
        }
    }
}
