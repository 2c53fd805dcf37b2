/*
 * Output of ParseWords: each VoiceWordScrollData is one display row, and each VoiceWord is one
 * displayed word with its marks, pinyin, score, x position and width.
 */
using System.Collections.Generic;

public class VoiceWordScrollData
{
    public VoiceInteractType voiceInteractType;
    public List<string> contentHanZiArr;
    public List<VoiceWord> voiceWordslist;
    public int wordCount;
    public bool supportPinyin;
    public bool showScore;
}

public class VoiceWord
{
    public string contentHanZi;
    public string contentPinYin;
    public string prefixPunctuation;
    public string suffixPunctuation;
    public WordTextType textType;
    public int score;
    public bool isEmpty;
    public float location_x;
    public float preferredWidth;
}
