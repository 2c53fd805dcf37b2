// Stands in for UnityEngine's text types used by uGUI: Font, TextGenerator (a plain width estimate), settings and enums.
namespace UnityEngine
{
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    public class Font : Object
    {
        public Font() { }
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public int fontSize;
        public float lineSpacing;
        public bool richText;
        public VerticalWrapMode verticalOverflow;
        public HorizontalWrapMode horizontalOverflow;
        public Vector2 generationExtents;
    }

    // Every character is fontSize wide and each line fontSize * lineSpacing high.
    public class TextGenerator
    {
        public int characterCountVisible { get; private set; }
        public int characterCount { get; private set; }
        public int lineCount { get; private set; }
        public bool Populate(string str, TextGenerationSettings settings)
        {
            str = str ?? "";
            characterCount = str.Length;
            int size = settings.fontSize > 0 ? settings.fontSize : 14;
            float ls = settings.lineSpacing > 0 ? settings.lineSpacing : 1f;
            int perLine = (int)(settings.generationExtents.x / size);
            int lines = settings.verticalOverflow == VerticalWrapMode.Overflow ? int.MaxValue / 2 : (int)(settings.generationExtents.y / (size * ls));
            if (settings.horizontalOverflow == HorizontalWrapMode.Overflow) { perLine = int.MaxValue / 4; lines = System.Math.Min(lines, 1); }
            long fit = (long)System.Math.Max(0, perLine) * System.Math.Max(0, lines);
            characterCountVisible = (int)System.Math.Min(str.Length, fit);
            lineCount = perLine > 0 ? (str.Length + perLine - 1) / perLine : 0;
            return true;
        }
    }
}
