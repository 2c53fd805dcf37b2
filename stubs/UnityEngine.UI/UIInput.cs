// Stand-in for Unity's input module (StandaloneInputModule): turns the player's input lines `tap <path>`,
// `hold <path> <seconds>`, `scroll <path> <lines>` and `type <path> <text>` into UI events, and adds the
// `screen` describers of the UI components. Registered from a module initializer, so it is in place before the engine reads input.
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

namespace UnityEngine.EventSystems
{
    internal static class UIInput
    {
        [ModuleInitializer]
        internal static void Register()
        {
            Player.commands["tap"] = Tap;
            Player.commands["hold"] = Hold;
            Player.commands["scroll"] = Scroll;
            Player.commands["type"] = Type;
            Player.describers.Add(Describe);
        }

        /// <summary>`tap <path>`: pointer down in one frame, up and click in the next.</summary>
        public static void Tap(string rest)
        {
            var go = FindActive(rest.Trim(), "tap");
            if (go == null) return;
            // A world object (no RectTransform) is tapped at its screen point, for Physics.Raycast; UI taps are off screen.
            Input.mousePosition = !(go.transform is RectTransform) && Camera.main != null ? Camera.main.WorldToScreenPoint(go.transform.position) : new Vector3(-1, -1, 0);
            Press(go, 1, true);
        }

        /// <summary>`hold <path> <seconds>`: pointer down, frames for that game time, pointer up; no click.</summary>
        public static void Hold(string rest)
        {
            var go = PathAndNumber(rest, "hold", "seconds", out float seconds);
            if (go == null) return;
            Press(go, (int)Math.Round(seconds / Player.frameTime), false);
        }

        /// <summary>Mouse button 0 and the pointer down on the object, that many frames, then up (and the click, if asked).</summary>
        private static void Press(GameObject go, int frames, bool click)
        {
            Mouse(" down");
            var press = PointerDown(go, out var clickTarget);
            for (int i = 0; i < frames && !Player.quit; i++) Player.Step();
            Mouse(" up");
            PointerUp(press, clickTarget, click);
        }

        /// <summary>`scroll <path> <lines>`: the mouse wheel over the object, that many lines up (negative: down).</summary>
        public static void Scroll(string rest)
        {
            var go = PathAndNumber(rest, "scroll", "lines", out float lines);
            if (go == null) return;
            var ev = new PointerEventData(EventSystem.current) { pointerEnter = go, scrollDelta = new Vector2(0, lines) };
            Execute<IScrollHandler>(GetEventHandler<IScrollHandler>(go), h => h.OnScroll(ev));
        }

        /// <summary>The active object and the number of a `&lt;command&gt; &lt;path&gt; &lt;number&gt;` line; null after a usage note.</summary>
        private static GameObject PathAndNumber(string rest, string command, string what, out float number)
        {
            rest = rest.Trim();
            int cut = rest.LastIndexOf(' ');
            number = 0;
            if (cut < 0 || !float.TryParse(rest.Substring(cut + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                Debug.Log(command + ": usage " + command + " <path> <" + what + ">");
                return null;
            }
            return FindActive(rest.Substring(0, cut).Trim(), command);
        }

        /// <summary>The touch is also mouse button 0 for Input (GetMouseButtonDown(0) is KeyCode.Mouse0).</summary>
        private static void Mouse(string how)
        {
            if (Enum.TryParse<KeyCode>("Mouse0", out _)) Player.RunCommand("key Mouse0" + how);
        }

        /// <summary>`type <path> <text>`: selects the input field, sets its text (onValueChanged), then ends the edit (onEndEdit, onSubmit).</summary>
        public static void Type(string rest)
        {
            rest = rest.TrimStart();
            int cut = rest.IndexOf(' ');
            string path = cut < 0 ? rest.Trim() : rest.Substring(0, cut);
            string text = cut < 0 ? "" : rest.Substring(cut + 1);
            var go = FindActive(path, "type");
            if (go == null) return;
            var field = go.GetComponent<InputField>();
            if (field == null)
            {
                Debug.Log("type: no input field on " + path);
                return;
            }
            EventSystem.current.SetSelectedGameObject(go);
            field.text = text;
            field.onEndEdit.Invoke(field.text);
            field.onSubmit.Invoke(field.text);
        }

        private static GameObject FindActive(string path, string command)
        {
            // "<path>#n": the n-th (from 0) active object of that name under the same parent (list cells share a name).
            int hash = path.LastIndexOf('#'), n = 0;
            if (hash > 0 && int.TryParse(path.Substring(hash + 1), out n)) path = path.Substring(0, hash); else n = 0;
            var go = GameObject.Find(path);
            if (go != null && n > 0 && go.transform.parent != null)
            {
                var parent = go.transform.parent;
                string cellName = go.name;
                go = null;
                foreach (Transform c in parent) if (c.name == cellName && c.gameObject.activeInHierarchy && n-- == 0) { go = c.gameObject; break; }
            }
            if (go == null || !go.activeInHierarchy)
            {
                Debug.Log(command + ": no active object " + path);
                return null;
            }
            return go;
        }

        private static PointerEventData PointerDown(GameObject go, out GameObject clickTarget)
        {
            var es = EventSystem.current;
            var ev = new PointerEventData(es) { pointerEnter = go, rawPointerPress = go, eligibleForClick = true, clickTime = Time.realtimeSinceStartup };
            // As Unity's input module: a press elsewhere than the selected object deselects it first.
            if (GetEventHandler<ISelectHandler>(go) != es.currentSelectedGameObject)
                es.SetSelectedGameObject(null, ev);
            var downTarget = GetEventHandler<IPointerDownHandler>(go);
            clickTarget = GetEventHandler<IPointerClickHandler>(go);
            Execute<IPointerDownHandler>(downTarget, h => h.OnPointerDown(ev));
            ev.pointerPress = downTarget != null ? downTarget : clickTarget;
            return ev;
        }

        private static void PointerUp(PointerEventData ev, GameObject clickTarget, bool click)
        {
            Execute<IPointerUpHandler>(ev.pointerPress, h => h.OnPointerUp(ev));
            if (click && ev.eligibleForClick && clickTarget != null)
            {
                ev.clickCount = 1;
                Execute<IPointerClickHandler>(clickTarget, h => h.OnPointerClick(ev));
            }
            ev.eligibleForClick = false;
            ev.pointerPress = null;
            ev.rawPointerPress = null;
        }

        /// <summary>The object itself or its nearest parent with an enabled component handling T.</summary>
        internal static GameObject GetEventHandler<T>(GameObject go) where T : class, IEventSystemHandler
        {
            if (go == null) return null;
            for (Transform t = go.transform; t != null; t = t.parent)
                foreach (var c in t.GetComponents<Component>())
                    if (c is T && ShouldSend(c)) return t.gameObject;
            return null;
        }

        /// <summary>Sends the event to every enabled component of the object that handles T.</summary>
        internal static void Execute<T>(GameObject target, Action<T> send) where T : class, IEventSystemHandler
        {
            if (target == null) return;
            foreach (var c in target.GetComponents<Component>())
                if (c is T h && ShouldSend(c)) send(h);
        }

        private static bool ShouldSend(Component c) => c != null && (!(c is Behaviour b) || b.isActiveAndEnabled);

        private static string Describe(Component c)
        {
            if (c is Behaviour b && !b.enabled) return null;
            switch (c)
            {
                case Text t: return "text \"" + t.text + "\"";
                case TMP_Text t: return "text \"" + t.text + "\"";
                case Image i:
                    {
                        string s = i.sprite != null ? "image " + i.sprite.name : null;
                        if (i.type == Image.Type.Filled)
                            s = (s ?? "image") + " fill " + i.fillAmount.ToString("0.##", CultureInfo.InvariantCulture);
                        return s;
                    }
                case Slider s: return "slider " + s.value.ToString("0.##", CultureInfo.InvariantCulture);
                case Toggle t: return t.isOn ? "toggle on" : "toggle off";
                case InputField f: return "input \"" + f.text + "\"";
                case Button btn: return btn.interactable ? null : "button disabled";
                default: return null;
            }
        }
    }
}
