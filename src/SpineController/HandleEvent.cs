/*
 * Forwards one named Spine event from the SkeletonAnimation on the same GameObject to EventManager
 * as the configured gameEvent. Start looks up eventName once in the skeleton data and subscribes
 * to the AnimationState only if the lookup succeeds. Every fired event is then compared with that
 * EventData.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using Event = Spine.Event;

namespace SpineController
{
    /// <summary>
    /// Script that handles Spine.Event events
    /// </summary>
    public class HandleEvent : MonoBehaviour
    {
        public GameEvent gameEvent = GameEvent.SwitchPet;
        [SpineEvent(dataField: "skeletonAnimation", fallbackToTextField: true)]
        public string eventName;

        [Space] public bool logDebugMessage;

        private SkeletonAnimation skeletonAnimation;
        private EventData eventData;

        private void HandleAnimationStateEvent(TrackEntry trackEntry, Event e)
        {
            if (logDebugMessage)
            {
                Debug.Log("Event fired! " + e.Data.Name);
            }

            // The match is by reference against the EventData found in Start, so other events on
            // the same skeleton reach only the optional debug log.
            if (eventData == e.Data)
            {
                EventManager.instance.SendEvent(gameEvent);
            }
        }

        void Start()
        {
            skeletonAnimation = GetComponent<SkeletonAnimation>();
            if (skeletonAnimation == null)
            {
                HotUpdate.Tools.DebugLogger.LogError("HandleEvent skeletonAnimation == null");
                return;
            }

            // Initialize(false) builds the skeleton and AnimationState before Start reads them; an
            // invalid skeleton leaves the component unsubscribed without an error log.
            skeletonAnimation.Initialize(false);
            if (!skeletonAnimation.valid)
            {
                return;
            }

            eventData = skeletonAnimation.Skeleton.Data.FindEvent(eventName);
            if (eventData == null)
            {
                HotUpdate.Tools.DebugLogger.LogError("HandleEvent eventData == null");
                return;
            }

            skeletonAnimation.AnimationState.Event += HandleAnimationStateEvent;
        }
    }
}
