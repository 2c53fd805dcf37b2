// Stands in for UnityEngine.Input: keys come from the player's `key <KeyCode> [down|up]` command (no argument:
// pressed for one frame); a key is down in the frame it is pressed; mouse buttons are keys Mouse0..2; no touch.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), releaseNext = new HashSet<KeyCode>();
        static readonly object gate = new object();

        internal static void Command(string rest)
        {
            var parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) throw new ArgumentException("usage: key <KeyCode> [down|up]");
            var k = (KeyCode)Enum.Parse(typeof(KeyCode), parts[0], true);
            string mode = parts.Length > 1 ? parts[1].ToLowerInvariant() : "press";
            lock (gate)
            {
                if (mode == "up") held.Remove(k);
                else
                {
                    if (held.Add(k)) down.Add(k);
                    if (mode != "down") releaseNext.Add(k);
                }
            }
        }
        // Frame boundaries (called by Player.Step).
        internal static void BeginFrame() { }
        internal static void EndFrame()
        {
            lock (gate)
            {
                down.Clear();
                foreach (var k in releaseNext) held.Remove(k);
                releaseNext.Clear();
            }
        }
        public static bool GetKeyDown(KeyCode key) { lock (gate) return down.Contains(key); }
        // Mouse buttons are the keys Mouse0..2 (the UI stand-in's tap presses Mouse0).
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        // Where the last tap or hold was (the UI stand-in sets it: a world object's screen point).
        public static Vector3 mousePosition { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        LeftShift = 304, RightShift = 303, LeftControl = 306, RightControl = 305, LeftAlt = 308, RightAlt = 307,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
    }
}
