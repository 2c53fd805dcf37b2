using UnityEngine;
using UnityEngine.Events;


namespace SpineController
{
    /// <summary>
    /// Some effects prototype implementation for the platformer controller.
    /// </summary>
    public class EffectsHandler : MonoBehaviour
    {

        /// <summary>
        /// Reference to the platformer controller to subscribe to events from.
        /// </summary>
        public BasicPlatformerController eventSource;

        /// <summary>
        /// Unity event invoked when a jump is detected.
        /// </summary>
        public UnityEvent OnJump;

        /// <summary>
        /// Unity event invoked when a landing is detected.
        /// This does currently not account for the length of the fall.  
        /// </summary>
        public UnityEvent OnLand;

        public UnityEvent OnHardLand;


        /// <summary>
        /// Subscribes only if the source is set and enabled at Awake. Enabling it later does not
        /// trigger another subscription.
        /// </summary>
        public void Awake()
        {
            if (eventSource == null || !eventSource.enabled)
            {
                return;
            }
            // Binding Invoke means listeners added to the UnityEvent after Awake still fire.
            eventSource.OnLand += OnLand.Invoke;
            eventSource.OnJump += OnJump.Invoke;
            eventSource.OnHardLand += OnHardLand.Invoke;
        }
    }

}
