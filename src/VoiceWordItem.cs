/*
 * Lays out one word of a voice exercise: the Chinese characters, optional pinyin, leading and
 * trailing punctuation in separate side labels, and a color that reflects the score. GetWidth
 * fills the same labels with a word's text and measures them to return the item's width,
 * separately from the styling done by RefreshWordScrollItem.
 */
using UnityEngine;
using UnityEngine.UI;

public class VoiceWordItem : MonoBehaviour
{
    public Text hanZiText;
    public Text pinYinText;
    public Text leftSpecialText;
    public Text rightSpecialText;

    public void RefreshWordScrollItem(VoiceWord data, bool supportPinyin, bool showScore)
    {
       
        string hanzi = data.contentHanZi;
        if (supportPinyin)
        {
            pinYinText.gameObject.SetActive(true);
            pinYinText.text = data.contentPinYin;
        }
        else
        {
            pinYinText.gameObject.SetActive(false);
        }

        if (data.prefixPunctuation != null && data.prefixPunctuation.Length > 0)
        {
            leftSpecialText.gameObject.SetActive(true);
            leftSpecialText.text = data.prefixPunctuation;
            // Replace removes every occurrence, not just the leading one. For example, hanzi
            // "(a(b" with prefix "(" becomes "ab"; the suffix is stripped the same way.
            hanzi = hanzi.Replace(data.prefixPunctuation, "");
        }
        else
        {
            leftSpecialText.gameObject.SetActive(false);
        }

        if (data.suffixPunctuation != null && data.suffixPunctuation.Length > 0)
        {
            rightSpecialText.gameObject.SetActive(true);
            rightSpecialText.text = data.suffixPunctuation;
            hanzi = hanzi.Replace(data.suffixPunctuation, "");
        }
        else
        {
            rightSpecialText.gameObject.SetActive(false);
        }

        hanZiText.text = hanzi;
        
        if (showScore)
        {
            // Scores below 60 take one color and scores of 60 or above another. When scores are
            // hidden, a third color is used for both labels.
            if (data.score < 60)
            {
                Color color = new Color(0.9764706f, 0.21960784f, 0.20392157f);
                hanZiText.color = color;
                pinYinText.color = color;
            }
            else
            {
                Color color = new Color( 0, 0.8117647f,  0.50980395f);
                hanZiText.color = color;
                pinYinText.color = color;
            }
            
        }
        else
        {
            Color color = new Color( 0.6666667f, 0.26666668f, 0.06666667f);
            hanZiText.color = color;
            pinYinText.color = color;
        }
    }

    string UpperStrings()
    {
        return "\"”}";
    }

    public float GetWidth(VoiceWord voiceWord)
    {
        string hanzi = voiceWord.contentHanZi;
        if (voiceWord.prefixPunctuation != null && voiceWord.prefixPunctuation.Length > 0)
        {
            hanzi = hanzi.Replace(voiceWord.prefixPunctuation, "");
        }

        if (voiceWord.suffixPunctuation != null && voiceWord.suffixPunctuation.Length > 0)
        {
            hanzi = hanzi.Replace(voiceWord.suffixPunctuation, "");
        }

        string pinyin = voiceWord.contentPinYin;


        string leftSpecial = voiceWord.prefixPunctuation;


        string rightSpecial = voiceWord.suffixPunctuation;

        // These assignments overwrite whatever this item currently shows.
        hanZiText.text = hanzi;
        pinYinText.text = pinyin;
        leftSpecialText.text = leftSpecial;
        rightSpecialText.text = rightSpecial;

        // A null pinyin measures the characters alone, while an empty pinyin still goes through
        // Max. The side punctuation labels are filled but not counted, and 10 is added, so widths
        // 80 and 95 give 105.
        if (pinyin == null)
        {
            return hanZiText.preferredWidth + 10;
        }
        else
        {
            return Mathf.Max(hanZiText.preferredWidth, pinYinText.preferredWidth) + 10;
        }
    }
}
