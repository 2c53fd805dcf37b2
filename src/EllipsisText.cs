/*
 * Shortens the string in a UI Text to what fits its rectangle and ends it with an ellipsis. The
 * component does this once to its own text on Start, and the static method can be used on any
 * Text.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class EllipsisText : MonoBehaviour
{
    private RectTransform rectTransform;
    private Text text_com;
    public void Start()
    {
       text_com = this.GetComponent<Text>();
        SetTextWithEllipsis(text_com,text_com.text);
    }

    /// <summary>
    /// 设置文字展示，超出显示范围即把后面显示为“...”
    /// </summary>
    /// <param name="textComponent">text文字组件 </param>
    /// <param name="value">文字</param>
    public static void SetTextWithEllipsis(Text textComponent, string value)
    {
        TextGenerator textGenerator = new TextGenerator();
        RectTransform rectTransform = textComponent.GetComponent<RectTransform>();
        // The settings use the rect's current size, so Populate lays the string out as the Text
        // would render it, and characterCountVisible counts only what fits.
        TextGenerationSettings generationSettings = textComponent.GetGenerationSettings(rectTransform.rect.size);
        textGenerator.Populate(value, generationSettings);
        int visibleCharacterCount = textGenerator.characterCountVisible;
        string truncatedValue = value;

        //按照可显示的文字转限制 ..
        if (value.Length > visibleCharacterCount)
        {
            // Three characters are dropped to leave room for the ellipsis. For example, a
            // 20-character value with 12 visible keeps 9 characters plus "…". Mathf.Max keeps the
            // length at 0 or more, so with 2 visible only "…" remains.
            truncatedValue = value.Substring(0, Mathf.Max(0, visibleCharacterCount - 3));
            //截取后使用省略号
            truncatedValue += "…";
        }
        textComponent.text = truncatedValue;
    }
}
