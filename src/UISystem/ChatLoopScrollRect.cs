using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UISystem
{
    /// <summary>
    /// The chat list's scroll rect: a vertical LoopScrollRect that reports the pointer going down
    /// (true) and up (false) on it through OnPointerDownChanged.
    /// </summary>
    public class ChatLoopScrollRect : LoopVerticalScrollRect, IPointerDownHandler, IPointerUpHandler
    {
        public event Action<bool> OnPointerDownChanged;

        public void OnPointerDown(PointerEventData eventData)
        {
            OnPointerDownChanged?.Invoke(true);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            OnPointerDownChanged?.Invoke(false);
        }
    }
}
