using System.Collections.Generic;
using UnityEngine;

namespace BeforeClassGame.Interaction
{
    /// <summary>
    /// Starts the lobby's class interaction (chat, likes barrage, red-envelope rain) once the lobby
    /// has its class data: MainPetPanel sends GameEvent.StartInteraction after its refresh, and root
    /// (inactive until then, as the rain reads the task times in its Start) is shown.
    /// </summary>
    public class InteractionRoot : MonoBehaviour
    {
        public GameObject root;

        private void OnEnable()
        {
            EventManager.instance.AddEvent(GameEvent.StartInteraction, OnStartInteraction);
        }

        private void OnDisable()
        {
            EventManager.instance.RemoveEventFunc(GameEvent.StartInteraction, OnStartInteraction);
        }

        private void OnStartInteraction(List<object> data)
        {
            root.SetActive(true);
        }
    }
}
