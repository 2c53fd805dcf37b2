/*
 * Displays one leaderboard row: rank number, shortened nickname, avatar, a highlight for the local
 * player, a badge for finished players and a one-second surpass marker. RankingList calls it
 * through SendMessage on every refresh, and every call also writes the bean's JSON to a log
 * through CommonData.WriteIntoTxt.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 排行榜Item
/// </summary>
public class RankingListItem : MonoBehaviour
{
    /// <summary>
    /// 根节点
    /// </summary>
    public GameObject Root;

    /// <summary>
    /// 整个item
    /// </summary>
    public GameObject ContentRoot;

    /// <summary>
    /// 序列背景图
    /// </summary>
    public GameObject IndexBg;

    /// <summary>
    /// 序列
    /// </summary>
    public GameObject Index;

    /// <summary>
    /// 头像
    /// </summary>
    public GameObject Head;

    /// <summary>
    /// 昵称
    /// </summary>
    public GameObject Content;

    /// <summary>
    /// 排行榜自己的序列背景
    /// </summary>
    public Sprite MineIndexSprite;

    /// <summary>
    /// 排行榜其他人的序列背景
    /// </summary>
    public Sprite DefaultIndexSprite;

    /// <summary>
    /// 超越动画
    /// </summary>
    public GameObject surpass;

    public GameObject passBarrier;//已经到达
    
    /// <summary>
    /// 展示超越动画
    /// </summary>
    DG.Tweening.Sequence showSurpass;
    /// <summary>
    /// 根据排行榜数据获取数据并进行赋值
    /// </summary>
    public void getRankingListItemData(RankingListBean rankingListBean)
    {
        Text contentText = Content.GetComponent<Text>();
        //根据排行榜数据获取数据并进行赋值
        Index.GetComponent<Text>().text = $"{rankingListBean.index}";
        string name = rankingListBean.nickName;  
        // content_text
        contentText.text = name != null && name.Length > 6 ? name.Substring(0, 5) + "..." : rankingListBean.nickName??"";
        Head.GetComponent<Image>().sprite = rankingListBean.avatar;

        // This instance method only assigns the text it is given, unlike the static
        // EllipsisText.SetTextWithEllipsis.
        SetTextWithEllipsis(contentText, contentText.text);
        if (rankingListBean.isSelf)
        {
            IndexBg.GetComponent<Image>().sprite = MineIndexSprite;
            // The local player's name is shown in orange-yellow (1, 0.8, 0); other players' names
            // are white.
            contentText.color = new Color(1,0.8f,0);
        }
        else
        {
            IndexBg.GetComponent<Image>().sprite = DefaultIndexSprite;
            contentText.color = new Color(1,1,1);
        }

        CommonData.WriteIntoTxt($"左上角排行榜数据:{rankingListBean.SaveToString()}",true);

        passBarrier.SetActive(rankingListBean.isReached);
        // The flag is cleared on the bean, so the next refresh does not replay the marker. Killing
        // the previous hide sequence gives a repeated overtake its full second again.
        if (rankingListBean.isSuper)
        {
            rankingListBean.isSuper = false;
            surpass.SetActive(true);
            if (showSurpass != null)
            {
                showSurpass.Kill();
            }
            showSurpass = DOTween.Sequence().SetDelay(1).AppendCallback(() =>
            {
                surpass.SetActive(false);
            });
        }
        else
        {
            surpass.SetActive(false);
        }
    }
    public void SetTextWithEllipsis(Text textComponent, string value)
    {
        textComponent.text = value;
        
    }

}
