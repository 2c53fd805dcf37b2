/*
 * Turns a passage that is already split into single characters and punctuation marks into rows of
 * words for a scrolling reading display, with pinyin, scores and x positions. ParseWords makes two
 * passes. First it classifies each element with GetTextTypeWithText and folds punctuation into the
 * neighbouring word through GenerateWord, which consumes the shared pinyin list in order. Then it
 * attaches scores by index and lays the words into rows no wider than 1284 units. Scores come from
 * the passed result or, if none is passed, from the file RecoginzeResultFile stores for contentId,
 * and a newline element ends a row and indents the next one.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
public class HanZiCharTools
{
    /// <summary>
    /// 输出滚动试试有汉字词语和拼音相关数据
    /// </summary>
    /// <param name="pinyinContext">返回的拼音词组 用空格隔开</param>
    /// <param name="beforeWordCharactors">需要与后一个字符拼接的前置标点</param>
    /// <param name="displayContextList">显示的汉字词语测试段落； 需要将汉字和标点符号拆分成单独的元素 除了空格回车</param>
    /// <param name="voiceInteractType">交互类型</param>
    /// <param name="showScore">是否显示评分</param>
    /// <param name="recResData">评分结果</param>
    /// <returns></returns>
    public static List<VoiceWordScrollData> ParseWords(string pinyinContext, string beforeWordCharactors, List<string> displayContextList,
        VoiceInteractType voiceInteractType, bool showScore, int contentId, GameObject calculateWidthObj, RecoginzeResultData recResData = null)
    {
        char[] delimiter = new char[] { ' ', '\n', '\t' };
        // Pinyin entries are whitespace-separated, one per Chinese element in display order; for
        // example "ni hao" gives two entries for the elements "你" and "好".
        List<string> pinyinItemArr = new List<string>(pinyinContext.Split(delimiter, System.StringSplitOptions.RemoveEmptyEntries));
        // Also drops entries made only of other whitespace, such as a lone carriage return or
        // full-width space, which the split on these three delimiters leaves behind.
        pinyinItemArr.RemoveAll(string.IsNullOrWhiteSpace);
        // Decides row height later: VoiceContentItem uses 111 with pinyin and 60 without.
        bool supportPinyin = pinyinItemArr.Count > 0;
        
        string beforeWord = "";
        List<VoiceWord> wordlist = new List<VoiceWord>();
        // Holds, for each newline element, the index the next word will get, that is, the first
        // word of a new paragraph row.
        List<int> spaceWordIndexList = new List<int>();
        // First pass: opening marks wait in beforeWord until a non-punctuation element arrives,
        // and closing marks are appended to the last word, so a VoiceWord's contentHanZi holds the
        // word together with its marks.
        for (int i = 0; i < displayContextList.Count; i++)
        {
            string word = displayContextList[i];
            WordTextType textType = GetTextTypeWithText(word);
            string nextWord = null;
            WordTextType nextTextType = WordTextType.WordTextType_Other;
            if (i + 1 < displayContextList.Count)
            {
                nextWord = displayContextList[i + 1];
                nextTextType = GetTextTypeWithText(nextWord);
            }
            if (textType == WordTextType.WordTextType_Space)
            {
                // Repeated newlines add the same index twice, which still gives one break and no
                // empty row.
                spaceWordIndexList.Add(wordlist.Count);
            }
            else if (textType == WordTextType.WordTextType_Punctuation)
            {
                // string.Contains matches substrings, so a multi-character element counts as an
                // opening mark when it appears anywhere in beforeWordCharactors. A mark with no word
                // before it to follow (one that starts the text) goes before the next word, too.
                if (beforeWordCharactors.Contains(word) == true || wordlist.Count == 0)
                {// "«", "‘", "“", "(", "（", "[", "【", "{", "|", "﹏", "⌒" 等开始词标记的情况
                    if (nextWord != null)
                    {
                        if (nextTextType != WordTextType.WordTextType_Punctuation)
                        {
                            // Merges the pending marks with the next element into one word and
                            // skips that element; e.g. "“","你" gives contentHanZi "“你" with
                            // prefixPunctuation "“".
                            beforeWord += word;
                            string fixContentHanZi = beforeWord + nextWord; //A-> 兼容中文编码
                            VoiceWord tempWord = new VoiceWord();
                            GenerateWord(pinyinItemArr, fixContentHanZi, tempWord, nextTextType, beforeWord, "");
                            wordlist.Add(tempWord);

                            beforeWord = "";
                            i += 1;
                        }
                        else
                        {
                            // Another mark follows, so this one stays pending and the check
                            // repeats on the next element; "(","“","你" ends as "(“你" when both are
                            // opening marks.
                            beforeWord += word;
                        }
                    }
                    else
                    {//异常判断 没有下一个字符 拼接到上一个字符后面
                        // A mark at the very end has nothing to open, so it becomes a suffix of
                        // the last word; the word is regenerated with its own text type and
                        // existing pinyin, so no new pinyin entry is taken.
                        VoiceWord tempWord = wordlist[wordlist.Count - 1];
                        string fixContentHanZi = tempWord.contentHanZi + word;
                        string fixSuffixPunctuation = tempWord.suffixPunctuation == null ? "" : tempWord.suffixPunctuation;
                        fixSuffixPunctuation += word;

                        GenerateWord(pinyinItemArr, fixContentHanZi, tempWord, tempWord.textType, tempWord.prefixPunctuation, fixSuffixPunctuation);
                    }
                }
                else
                {//处理紧跟着上一个字符的标点符号
                    // Reached only when wordlist is non-empty, since an empty list sends any mark
                    // to the branch above.
                    VoiceWord tempWord = wordlist[wordlist.Count - 1];
                    var Hanzi = tempWord.contentHanZi + word;
                    var symbol = tempWord.suffixPunctuation == null ? "" : tempWord.suffixPunctuation;
                    symbol += word;
                    //A-> 兼容中文编码 如果遇到需要在前面加引号的标点，如“"”，则将之前字符暂存中生成的字符放到汉字显示中 
                    if (beforeWord.Length > 0)
                    {
                        // Opening marks still pending, followed by this closing mark instead of a
                        // word, are attached after the previous word; e.g. word "好", pending "“",
                        // mark "。" gives contentHanZi "好“。" and suffixPunctuation "“。".
                        symbol = beforeWord + symbol;
                        if (tempWord.contentHanZi != null)
                        {
                            Hanzi = tempWord.contentHanZi + symbol;
                        }
                        else
                        {
                            Hanzi = symbol;
                        }
                        beforeWord = "";
                    }
                    GenerateWord(pinyinItemArr, Hanzi, tempWord, tempWord.textType, tempWord.prefixPunctuation, symbol);
                }
            }
            else
            {
                // Chinese, letter/number and other elements each become a separate word with no
                // marks; a Chinese one takes the next pinyin entry.
                VoiceWord tempWord = new VoiceWord();
                GenerateWord(pinyinItemArr, word, tempWord, textType, "", "");
                wordlist.Add(tempWord);
            }
        }

        //A 返回评分
        List<RecResult_snt_detail> scorelist = null;
        // Scores are looked up only when shown; a passed result is used before the stored file,
        // and a missing file leaves scorelist null so no score is set.
        if (showScore)
        {
            if (recResData == null)
            {
                recResData = GetResultData(contentId);
            }
            if (recResData != null)
            {
                scorelist = FormatRecResultData(recResData);
            }
        }

        List<VoiceWordScrollData> voiceWordScrollDatas = new List<VoiceWordScrollData>();
        float location_x = 0;
        bool addNewData = true;
        VoiceWordScrollData voiceWordScrollData = null;
        int wordlistIndexCount = 0;
        // True for the first row and after each newline, so those rows start indented at x 150;
        // rows made by wrapping start at 0.
        bool previousRowSingleWord = true; //段落首行
        foreach (VoiceWord word in wordlist)
        {
            if (addNewData == true)
            {
                voiceWordScrollData = new VoiceWordScrollData();
                voiceWordScrollData.voiceInteractType = voiceInteractType;
                voiceWordScrollData.voiceWordslist = new List<VoiceWord>();
                // wordCount is the total over the whole passage, not this row's count.
                voiceWordScrollData.wordCount = wordlist.Count;
                voiceWordScrollData.supportPinyin = supportPinyin;
                voiceWordScrollData.showScore = showScore;

                voiceWordScrollDatas.Add(voiceWordScrollData);

                location_x = previousRowSingleWord ? 150 : 0; //列间隔
              

                addNewData = false;
            }
            if (showScore)
            {
                // Scores pair with words by position in the merged word list, so nbest entry k
                // goes to word k; words past the end of the list keep score 0.
                if (scorelist != null && wordlistIndexCount < scorelist.Count)
                {
                    RecResult_snt_detail detail = scorelist[wordlistIndexCount];
                    word.score = detail.score;
                }
            }
            if (voiceWordScrollData != null && voiceWordScrollData.voiceWordslist != null)
            {
                word.location_x = location_x;

                //计算文本的长度； 
                VoiceWordItem prefab = calculateWidthObj.GetComponent<VoiceWordItem>();
                if (prefab != null)
                {
                    word.preferredWidth = prefab.GetWidth(word);
                }
                voiceWordScrollData.voiceWordslist.Add(word);
            }
            wordlistIndexCount++;

            // wordlistIndexCount is now the index of the next word, matching how
            // spaceWordIndexList was filled; a newline after the last word matches only as the
            // loop ends, so no empty row is added.
            if (spaceWordIndexList.Contains(wordlistIndexCount))
            {
                addNewData = true;
                previousRowSingleWord = true;
            }
            else
            {
                previousRowSingleWord = false;
                //累加当前文本宽度
                if (calculateWidthObj != null)
                {
                    VoiceWordItem prefab = calculateWidthObj.GetComponent<VoiceWordItem>();
                    if (prefab != null)
                    {
                        float width = prefab.GetWidth(word);
                        // Each word is followed by 10 units of spacing.
                        location_x = location_x + width + 10f;
                    }
                }

                // Wraps when the next word's right edge plus spacing would pass 1284, the row
                // width VoiceContentItem uses; e.g. x 1200 and a next width of 80 give 1290, so
                // the next word opens a new row at x 0.
                if (wordlistIndexCount < wordlist.Count)
                {
                    VoiceWord nextWord = wordlist[wordlistIndexCount];
                    if (nextWord != null)
                    {
                        //计算下一个文本的位置
                        VoiceWordItem prefab = calculateWidthObj.GetComponent<VoiceWordItem>();
                        float nextLocation_x = location_x;
                        if (prefab != null)
                        {
                            float nextWidth = prefab.GetWidth(nextWord);
                            nextLocation_x = location_x + nextWidth + 10f;
                        }
                        //计算下一个文本是否同行；

                        if (nextLocation_x > 1284f) //超出行宽 换行
                        {
                            addNewData = true;
                        }
                    }
                }
            }
        }
        return voiceWordScrollDatas;
    }


    /// <summary>生成每个字符的数据</summary>
    /// <param name="pinyinItemArr">拼音数组</param>
    /// <param name="word">字符</param>
    /// <param name="data">字符对应的内容</param>
    /// <param name="wordTextType">当前字符的类型</param>
    /// <param name="prefixPunctuation">拼接在word前面的字符内容</param>
    private static void GenerateWord(List<string> pinyinItemArr, string word, VoiceWord data, WordTextType wordTextType, string prefixPunctuation, string suffixPunctuation)
    {
        // Pinyin is taken from the shared list only when the word has none yet and is Chinese, so
        // regenerating a word to add punctuation does not consume another entry and entries stay
        // aligned with Chinese words in order.
        string pinyin = null;
        if (data.contentPinYin != null)
        {
            pinyin = data.contentPinYin;
        }
        else if (wordTextType == WordTextType.WordTextType_Chinese && pinyinItemArr.Count > 0)
        {
            pinyin = pinyinItemArr[0];
            pinyinItemArr.RemoveAt(0);
        }
        //拼音为@ 表示不显示拼音；
        if (pinyin == "@")
        {
            // An "@" entry keeps its slot in the order but shows no pinyin; the empty string
            // survives later regeneration because the stored value is then reused.
            pinyin = "";
        }

        if (data.contentPinYin == null || data.contentPinYin.Length == 0)
        {
            data.contentPinYin = pinyin;
        }
        data.contentHanZi = word;
        data.prefixPunctuation = prefixPunctuation;
        data.suffixPunctuation = suffixPunctuation;
        data.textType = wordTextType;
    }

    /// <summary>根据text 判断返回的数据 用正则进行范围判断 </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    private static WordTextType GetTextTypeWithText(string text)
    {
        // Only a newline counts as a line break; a space falls into the ASCII range below and is
        // treated as punctuation.
        if (text == "\n")
        {
            return WordTextType.WordTextType_Space;
        }

        // IsMatch looks anywhere in the text and the checks run in this order, so a mixed element
        // like "A中" is Chinese and "A," is a letter/number element.
        Regex regex_hanzi = new Regex(@"[\u4e00-\u9fa5]+"); //汉字
        if (regex_hanzi.IsMatch(text))
        {
            return WordTextType.WordTextType_Chinese;
        }
        Regex regex_ziMu = new Regex(@"[a-zA-Z0-9]+"); //字母和数字
        if (regex_ziMu.IsMatch(text))
        {
            return WordTextType.WordTextType_WordOrNumber;
        }
        //从这一行开始 能判断是标点了； 标点的范围 还是需要从 字符集中去找数据
        Regex regex_generalPunctuation = new Regex(@"[\u2000-\u206F]+");
        Regex regex_supplementalPunctuation = new Regex(@"[\u2e00-\u2e7f]+");
        Regex regex_cjkPunctuation = new Regex(@"[\u3000-\u303F]+");
        Regex regex_fullwidthPunctuation = new Regex(@"[\uFF01-\uFF0F]+");
        Regex regex_ascii = new Regex(@"[\u0020-\u007E]+");

        if (regex_generalPunctuation.IsMatch(text) || regex_supplementalPunctuation.IsMatch(text) || regex_cjkPunctuation.IsMatch(text) || regex_fullwidthPunctuation.IsMatch(text) || regex_ascii.IsMatch(text))
        {
            return WordTextType.WordTextType_Punctuation;
        }
        return WordTextType.WordTextType_Other;
    }

    /// <summary>
    /// Loads the stored result for contentId, returning null when no file exists.
    /// </summary>
    private static RecoginzeResultData GetResultData(int contentId)
    {
        string str = RecoginzeResultFile.ReadRecoginzeResultFile(contentId);
        if (str == null)
        {
            return null;
        }
        VoiceRecoginzeResult resultRec = VoiceRecoginzeResult.CreateFromJSON(str);
        return resultRec.recResult;
    }

    /// <summary>
    /// Always returns a list, empty when the result, its asr_content or its nbest is missing.
    /// </summary>
    private static List<RecResult_snt_detail> FormatRecResultData(RecoginzeResultData recResData)
    {
        List<RecResult_snt_detail> scoreList = new List<RecResult_snt_detail>();
        if (recResData != null && recResData.asr_content != null)
        {
            if (recResData.asr_content.nbest != null)
            {
                scoreList.AddRange(recResData.asr_content.nbest);
            }
        }
        return scoreList;
    }
}
