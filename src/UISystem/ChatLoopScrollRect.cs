using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UISystem
{
    /// <summary>
    /// The chat list's scroll rect: a vertical LoopScrollRect that reports the pointer going down
    /// (true) and up (false) on it through OnMessageSent.
    /// </summary>
    public class ChatLoopScrollRect : LoopVerticalScrollRect, IPointerDownHandler, IPointerUpHandler
    {
        public event Action<bool> OnMessageSent;

        public void OnPointerDown(PointerEventData eventData)
        {
            OnMessageSent?.Invoke(true);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            OnMessageSent?.Invoke(false);
        }
    }
}
