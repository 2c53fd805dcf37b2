/*
 * Fills one ranking row from a RankListItem: a highlighted background for the current student, a
 * pet sprite, a trophy or rank number or unfinished marker, a downloaded avatar, a shortened name,
 * and time, pass and word counts. Each reward loads a GameResultAward prefab asynchronously and
 * receives its data through SendMessage.
 */
using DG.Tweening;
using HotUpdate.Utils;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using YooAsset;

public class GameResultItem : MonoBehaviour
{
    public GameObject item;
    public GameObject PetImage;
    public List<Sprite> BgItemSprites;
    public List<Sprite> petImageList;

    public GameObject RankImage;
    public List<Sprite> rankImageList;
    public GameObject RankName;
    public GameObject Unfinished;


    public GameObject Head;
    public List<Sprite> heads;

    public GameObject Content;
    public GameObject Time;
    public GameObject Num;
    public GameObject Count;


    public GameObject Awards;


    public void getResponseData(RankListResp.RankListItem rankListItem)
    {
        if (rankListItem == null)
        {
            return;
        }

        // BgItemSprites[0] marks the row belonging to the logged-in student.
        item.GetComponent<Image>().sprite = rankListItem.stuInfo.stuId == GameConfig.stu_id ? BgItemSprites[0] : BgItemSprites[1];
        //当前排名背景图
        getCurrentImg(rankListItem.stuInfo.petResourceId);
        //当前奖杯图片
        getCurrentRank(rankListItem.rank, rankListItem.finishType);
        //动态获取最新头像图片地址

        StartCoroutine(StartHeadImg(Head.GetComponent<Image>(), rankListItem.stuInfo.avtarIcon));
        //用户名
        Content.GetComponent<Text>().text = limitString(rankListItem.stuInfo.name);
        Time.GetComponent<Text>().text = TimeUtils.getMinuteSecond(rankListItem.usedTime);
        Num.GetComponent<Text>().text = rankListItem.passNum + "";
        Count.GetComponent<Text>().text = rankListItem.wordCount + "";
        //奖项

        if (rankListItem.rewardList != null && rankListItem.rewardList.Count > 0)
        {
            // Inside this loop item is the reward and hides the row field of the same name; each
            // lambda captures its own iteration's reward.
            foreach (var item in rankListItem.rewardList)
            {
                GameConfig.package.LoadAssetAsync<GameObject>("GameResultAward").Completed += (handle) =>
                {
                    Instantiate((GameObject)handle.AssetObject, Awards.transform).SendMessage("getResponseData", item);
                };
            }
        }
    }


    /// <summary>
    /// CJK characters are counted first, and only when there are 4 or fewer are Latin letters
    /// checked. Truncation counts all characters from the start: "ab中文字符串" has 5 CJK characters and
    /// becomes "ab中文...", and "Alexander" has 9 letters and becomes "Alexande...".
    /// </summary>
    public string limitString(string input)
    {
        // 输出结果
        string output = input;
        int limitChinese = 4;
        int limitEnglish = 8;

        //// 匹配中文字符
        int chineseCount = Regex.Matches(input, @"[\u4e00-\u9fa5]").Count;
        int enCount = Regex.Matches(input, @"[a-zA-Z]").Count;
        // 中文字符超过4个时截断
        if (chineseCount > limitChinese)
        {
            output = output.Substring(0, limitChinese);
            output += "...";
        }
        else if (enCount > limitEnglish)
        {
            output = output.Substring(0, limitEnglish);
            output += "...";
        }

        return output;
    }

    private void getCurrentImg(int petId)
    {
        PetImage.GetComponent<Image>().sprite = petImageList[getPetIdIndex(petId)];
    }

    /// <summary>
    /// Maps each listed pet resource id to a petImageList index from 0 to 17; any other id gives 0.
    /// </summary>
    private int getPetIdIndex(int petId)
    {
        int index = 0;
        switch(petId)
        {
            case 2000021:
                index = 0;
                break;
            case 2000022:
                index = 1;
                break;
            case 2000023:
                index = 2;
                break;
            case 2000061:
                index = 3;
                break;
            case 2000062:
                index = 4;
                break;
            case 2000063:
                index = 5;
                break;

            case 2000051:
                index = 6;
                break;
            case 2000052:
                index = 7;
                break;
            case 2000053:
                index = 8;
                break;
            case 2000041:
                index = 9;
                break;
            case 2000042:
                index = 10;
                break;
            case 2000043:
                index = 11;
                break;
            case 2000031:
                index = 12;
                break;
            case 2000032:
                index = 13;
                break;
            case 2000033:
                index = 14;
                break;
            case 2000011:
                index = 15;
                break;
            case 2000012:
                index = 16;
                break;
            case 2000013:
                index = 17;
                break;
        }
        return index;
    }


    /// <summary>
    /// finishType 1 shows the rank and any other value shows Unfinished. Ranks 1 to 3 use
    /// rankImageList[rank - 1], so rank 3 uses index 2, and higher ranks are shown as text.
    /// </summary>
    private void getCurrentRank(int rank, int finishType)
    {
        if (finishType == 1)
        {
            //赛车类型图片
            if (rank < 4)
            {
                RankImage.SetActive(true);
                RankName.SetActive(false);
                Unfinished.SetActive(false);
                RankImage.GetComponent<Image>().sprite = rankImageList[rank - 1];
            }
            else
            {
                RankImage.SetActive(false);
                RankName.SetActive(true);
                Unfinished.SetActive(false);
                RankName.GetComponent<Text>().text = rank + "";
            }
        }
        else
        {
            RankImage.SetActive(false);
            RankName.SetActive(false);
            Unfinished.SetActive(true);
        }
    }


    /// <summary>
    /// GIF URLs and empty URLs get a random default head. When the download reports an error,
    /// neither branch runs and the image keeps its current sprite.
    /// </summary>
    private IEnumerator StartHeadImg(Image image, string url)
    {
        if (!string.IsNullOrEmpty(url) && !url.Contains(".gif"))
        {
            WWW www2 = new WWW(url);
            yield return www2;
            if (www2 != null && string.IsNullOrEmpty(www2.error))
            {
                Texture2D t = www2.texture;          
                if (t != null)
                {
                    // The pivot is at the centre, and the sprite covers the whole downloaded
                    // texture.
                    Sprite sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
                    if (sprite != null)
                    {
                        image.sprite = sprite;
                    }
                    else
                    {
                        setHeadImageDefault();
                    }
                }
                else
                {
                    setHeadImageDefault();
                }
            }
            www2.Dispose();
        }
        else
        {
            setHeadImageDefault();
        }
    }
    private void setHeadImageDefault()
    {
        // The integer Range excludes its upper bound, so indexes 0 to 4 are used and heads needs
        // at least five sprites.
        Head.GetComponent<Image>().sprite = heads[UnityEngine.Random.Range(0, 5)];
    }
}
