// Stand-in for Unity's UnityEngine.UI layout components: ContentSizeFitter and LayoutElement. Plain data: there
// is no layout engine; ContentSizeFitter sets the size of its object to the preferred size of a text on it when
// asked.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        public float preferredWidth = -1;
        public float preferredHeight = -1;
    }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        public FitMode horizontalFit = FitMode.Unconstrained;

        public virtual void SetLayoutHorizontal()
        {
            var rt = transform as RectTransform;
            if (horizontalFit != FitMode.PreferredSize || rt == null) return;
            if (PreferredSize(out float w, out _)) rt.sizeDelta = new Vector2(w, rt.sizeDelta.y);
        }

        private bool PreferredSize(out float w, out float h)
        {
            var text = GetComponent<Text>();
            if (text != null) { w = text.preferredWidth; h = text.preferredHeight; return true; }
            var tmp = GetComponent<TMPro.TMP_Text>();
            if (tmp != null) { w = tmp.preferredWidth; h = tmp.preferredHeight; return true; }
            w = h = 0;
            return false;
        }
    }
}
