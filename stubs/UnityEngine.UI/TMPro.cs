// Stand-in for TextMesh Pro (namespace TMPro): TMP_Text, TextMeshProUGUI, TextMeshPro, TMP_FontAsset,
// ShaderUtilities. Plain data: text, colour, font and material are held, nothing is drawn.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : UnityEngine.Object
    {
        private static TMP_FontAsset s_Default;
        /// <summary>The font a text uses when its view names none.</summary>
        public static TMP_FontAsset defaultFontAsset => s_Default ??= new TMP_FontAsset { name = "Default SDF" };

        private Material m_Material;
        public Material material
        {
            get => m_Material ??= new Material(Shader.Find("TextMeshPro/Distance Field"));
            set => m_Material = value;
        }
    }

    public static class ShaderUtilities
    {
        public static readonly int ID_FaceDilate = Shader.PropertyToID("_FaceDilate");
        public static readonly int ID_OutlineWidth = Shader.PropertyToID("_OutlineWidth");
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        public string text = "";
        public float fontSize = 36f;
        [SerializeField] private TMP_FontAsset m_fontAsset;
        private Material m_FontMaterial;

        public TMP_FontAsset font
        {
            get => m_fontAsset != null ? m_fontAsset : TMP_FontAsset.defaultFontAsset;
            set => m_fontAsset = value;
        }

        /// <summary>This text's own material, made from the font's on first use.</summary>
        public Material fontMaterial
        {
            get => m_FontMaterial ??= new Material(font.material);
            set => m_FontMaterial = value;
        }

        /// <summary>A plain estimate: every character is fontSize wide.</summary>
        public float preferredWidth
        {
            get
            {
                float widest = 0;
                foreach (var line in (text ?? "").Split('\n')) widest = Math.Max(widest, line.Length * fontSize);
                return widest;
            }
        }

        public float preferredHeight => (text ?? "").Split('\n').Length * fontSize;
    }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>The world-space text (a MeshRenderer in Unity); here the same plain data.</summary>
    public class TextMeshPro : TMP_Text { }
}
