using System;
using UnityEngine;

namespace SpineController
{
    /// <summary>
    /// The platformer character's controller as EffectsHandler sees it: the jump and landing
    /// events it subscribes to. Nothing in the game moves a platformer character, so nothing
    /// raises them.
    /// </summary>
    public class BasicPlatformerController : MonoBehaviour
    {
        public event Action OnJump;
        public event Action OnLand;
        public event Action OnHardLand;
    }
}
