/*
 * Parses a hex color string given without a leading "#" into a Color, logging an error and falling
 * back to white on failure.
 */
using HotUpdate.Tools;
using UnityEngine;

public class ColorUtils
{
    public static Color HexToColor(string hex)
    {
        Color color = Color.white;
        // 一定要记得加"#"
        if (ColorUtility.TryParseHtmlString("#" + hex, out color))
        {
            return color;
        }

        DebugLogger.LogError("Invalid color value: " + hex);
        return Color.white;
    }
}
