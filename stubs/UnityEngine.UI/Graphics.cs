// Stand-in for Unity's UnityEngine.UI graphics: Graphic, MaskableGraphic, Text, Image and the Shadow effect.
// Plain data: nothing is drawn; `screen` prints them through the describers.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultMaterial;
        public static Material defaultGraphicMaterial => s_DefaultMaterial ??= new Material(Shader.Find("UI/Default"));

        public Color color = Color.white;
        [SerializeField] protected Material m_Material;

        public virtual Material material
        {
            get => m_Material != null ? m_Material : defaultGraphicMaterial;
            set => m_Material = value;
        }

        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public float lineSpacing = 1f;
        public bool supportRichText = true;

        /// <summary>A plain estimate: every character is fontSize wide.</summary>
        public virtual float preferredWidth
        {
            get
            {
                float widest = 0;
                foreach (var line in (text ?? "").Split('\n')) widest = Math.Max(widest, line.Length * fontSize);
                return widest;
            }
        }

        /// <summary>
        /// This is lines times fontSize times lineSpacing, not a font measurement as in Unity; for
        /// example, "a\nb" at size 14 and spacing 1 gives 28.
        /// </summary>
        public virtual float preferredHeight => (text ?? "").Split('\n').Length * fontSize * lineSpacing;

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            var s = new TextGenerationSettings();
            s.font = font;
            s.fontSize = fontSize;
            s.lineSpacing = lineSpacing;
            s.richText = supportRichText;
            s.generationExtents = extents;
            return s;
        }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        public Sprite sprite;
        public Type type = Type.Simple;
        [SerializeField] private float m_FillAmount = 1f;

        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Math.Clamp(value, 0f, 1f);
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour { }

    /// <summary>
    /// This is empty here; Unity's Shadow has an effect color and distance and changes the mesh.
    /// </summary>
    public class Shadow : BaseMeshEffect
    {
    }
}
