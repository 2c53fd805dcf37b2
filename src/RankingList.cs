/*
 * Shows a live race leaderboard. LoadResource replaces any existing "RankingList" child with a
 * fresh prefab instance. On Start, one bean is built per player from RaceIRCManager and one item
 * per bean is instantiated; then a looping DOTween sequence re-sorts the beans every 3 s. Each
 * refresh moves an item with SetSiblingIndex and sends it its bean through SendMessage. Finished
 * players come first, ordered by their position in rankList; unfinished players follow, ordered by
 * y. Game-end, class-switch and clear events destroy the board, and OnDestroy kills the timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 排行榜数据
/// </summary>
[Serializable]
public class RankingListBean
{
    public string nickName = "";
    public int rankIndex = 7; //星星数量的初始值，必须比总关卡数大，不影响排序
    /// <summary>
    /// The player's position in GetPlayersInfo. Refreshes use it to read that player and to pick
    /// the item transform.
    /// </summary>
    public int sign;
    /// <summary>
    /// 1-based display rank, rewritten after every sort.
    /// </summary>
    public int index;
    public int stuId;
    public Sprite avatar;
    public bool isSelf;
    public bool isReached;
    /// <summary>
    /// Set when the local player moves up; RankingListItem shows the marker and clears the flag.
    /// </summary>
    public bool isSuper;
    /// <summary>
    /// The player's y position; among unfinished players, a larger y ranks higher.
    /// </summary>
    public float y;
    /// <summary>
    /// 创建排行榜数据
    /// </summary>
    public static RankingListBean CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<RankingListBean>(jsonString);
    }

    /// <summary>
    /// 保存排行榜数据
    /// </summary>
    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }

}

/// <summary>
/// 排行榜
/// </summary>
public class RankingList : MonoBehaviour
{
    /// <summary>
    /// 排行榜item定时器
    /// </summary>
    DG.Tweening.Sequence timerSequence;

    /// <summary>
    /// 排行榜数据
    /// </summary>
    private List<RankingListBean> _rankingListBeans = new List<RankingListBean>();
    //创建玩家信息
    private PlayerInfo playerInfo;
    // 到达的列表
    List<RankingListBean> arriveList = new List<RankingListBean>();
    // 未到达的列表
    List<RankingListBean> notArriveList = new List<RankingListBean>();

    /// <summary>
    /// 排行榜Item预制物列表
    /// </summary>
    List<Transform> RankingListItemTransforms = new List<Transform>();

    /// <summary>
    /// False until the first ranking pass, so the initial layout never counts as overtaking.
    /// </summary>
    private bool isExist;

    /// <summary>
    /// 加载资源
    /// </summary>
    /// <param name="transform"></param>
    public static void LoadResource(Transform transform)
    {
        ////清理残留排行榜物体
        foreach (Transform child in transform)
        {
            if (child != null && !string.IsNullOrEmpty(child.name) && child.name.Equals("RankingList"))
            {
                Destroy(child.gameObject);
            }
        }
        //异步加载Prefab资源
        GameConfig.package.LoadAssetAsync<GameObject>("RankingList").Completed += (handle) =>
        {
            GameObject go = Instantiate(handle.AssetObject as GameObject, transform);
            go.name = "RankingList";
        };
    }


    // Start is called before the first frame update
    void Start()
    {
        StartRankingList();
    }

    /// <summary>
    /// Without update, the beans are rebuilt from the player list. With update, they are refreshed
    /// in place through sign. Either way they are then split and sorted. For example, finished
    /// players at rankList positions 2 and 0 give 0 then 2, and unfinished players with y 120 and
    /// 300 give 300 then 120. A finished player missing from rankList keeps the default rankIndex
    /// of 7.
    /// </summary>
    private void UpdateAvatorInfos(bool update = false)
    {
        // -1.需要定时更新
        // 0.如果还没有到达终点，填入正常排行榜
        // 1.如果已经到达终点，排行榜则按照星星数量排列
        if (update)
        {
            for (int i = 0; i < _rankingListBeans.Count; i++)
            {
                playerInfo = RaceIRCManager.Instance.GetPlayersInfo()[_rankingListBeans[i].sign];
                _rankingListBeans[i].y = playerInfo.pos.y;
                _rankingListBeans[i].isReached = playerInfo.isReached;
                _rankingListBeans[i].stuId = playerInfo.stuId;
                _rankingListBeans[i].avatar = playerInfo.avatar;
                _rankingListBeans[i].isSelf = playerInfo.isSelf;
                _rankingListBeans[i].nickName = playerInfo.nickName;
                if (_rankingListBeans[i].isReached)
                {
                    var starNum = PlayerData_BeforeClassGame.Instance.rankList.IndexOf(_rankingListBeans[i].stuId);
                    if (starNum != -1)
                    {
                        _rankingListBeans[i].rankIndex = starNum;
                    }
                }
            }

        }
        else
        {
            _rankingListBeans.Clear();

            for (int i = 0; i < RaceIRCManager.Instance.GetPlayersInfo().Count; i++)
            {
                PlayerInfo _playerInfo = RaceIRCManager.Instance.GetPlayersInfo()[i];
                RankingListBean rankingListBean = new RankingListBean();
                rankingListBean.stuId = _playerInfo.stuId;
                rankingListBean.avatar = _playerInfo.avatar;
                rankingListBean.isSelf = _playerInfo.isSelf;
                rankingListBean.isReached = _playerInfo.isReached;
                if (rankingListBean.isReached)
                {
                    var starNum = PlayerData_BeforeClassGame.Instance.rankList.IndexOf(rankingListBean.stuId);
                    if (starNum != -1)
                    {
                        rankingListBean.rankIndex = starNum;
                    }
                }
                rankingListBean.nickName = _playerInfo.nickName;
                rankingListBean.y = _playerInfo.pos.y;
                rankingListBean.sign = i;
                _rankingListBeans.Add(rankingListBean);
            }


        }
        arriveList.Clear();
        notArriveList.Clear();
        // 处理排行榜数据
        foreach (RankingListBean item in _rankingListBeans)
        {
            if (item != null && item.isReached)
            {
                arriveList.Add(item);
            }
            else
            {
                notArriveList.Add(item);
            }
        }

        // 到达的列表根据星星数量排序
        arriveList = arriveList.OrderBy(obj => obj.rankIndex).ToList();
        //未到达的列表根据距离终点的远近排列
        notArriveList = notArriveList.OrderByDescending(obj => obj.y).ToList();

        _rankingListBeans.Clear();
        _rankingListBeans.AddRange(arriveList);
        _rankingListBeans.AddRange(notArriveList);

        for (int i = 0; i < _rankingListBeans.Count; i++)
        {
            _rankingListBeans[i].index = i + 1;
        }

    }

    /// <summary>
    /// 开始排行榜
    /// </summary>
    public void StartRankingList()
    {

        // One item is instantiated under this object per bean. SendMessage reaches
        // RankingListItem.getRankingListItemData by name.
        UpdateAvatorInfos();
        for (int i = 0; i < _rankingListBeans.Count; i++)
        {
            //同步加载Prefab资源
            GameConfig.package.LoadAssetSync<GameObject>("RankingListItem").Completed += (handle) =>
            {
                GameObject go = Instantiate(handle.AssetObject as GameObject, this.transform);
                RankingListItemTransforms.Add(go.transform);
            };
        }
        //这里如果渲染，开始加载数据，要写个定时操作，等头像都下载下来了，后续根据情况更新头像数据
        //还需要根据是否到达终点区分排行，
        for (int i = 0; i < RankingListItemTransforms.Count; i++)
        {
            RankingListItemTransforms[i].gameObject.SendMessage("getRankingListItemData", _rankingListBeans[i]);
        }

        // 开启定时动画，三秒换一次位置动画（调用SendMessage修改展示位置）
        StartTimer(3f);
    }

    /// <summary>
    /// 开启定时序列动画
    /// </summary>
    /// <param name="interval">执行动画的间隔时间</param>
    public void StartTimer(float interval)
    {
        // The callback comes before the interval, so the first refresh runs right away and then
        // repeats every interval; SetLoops(-1) loops without end until CancelTimer.
        timerSequence = DOTween.Sequence().AppendCallback(() =>
        {
            UpdateAvatorRanking();
        }).AppendInterval(interval).SetLoops(-1);
    }

    /// <summary>
    /// Walks the beans in rank order and puts each player's item at sibling position i. The local
    /// player gets the surpass flag when its new rank is below its item's current sibling index.
    /// For example, moving from sibling 3 to rank position 1 sets it. This happens only before the
    /// local player finishes and after the first pass.
    /// </summary>
    private void UpdateAvatorRanking()
    {
        UpdateAvatorInfos(true);
        for (int i = 0; i < _rankingListBeans.Count; i++)
        {
            int index = _rankingListBeans[i].sign;
            bool isSelf = _rankingListBeans[i].isSelf;
            //获取当前的item的层数


            if (!RaceGameManager._instance.isReached && isExist)
            {
                //玩家超越了其他玩家，发送超越的动画
                if (isSelf && i < RankingListItemTransforms[index].GetSiblingIndex())
                {
                    _rankingListBeans[i].isSuper = true;
                }
            }
            RankingListItemTransforms[index].SetSiblingIndex(i);
            RankingListItemTransforms[index].gameObject.SendMessage("getRankingListItemData", _rankingListBeans[i]);
        }
        isExist = true;
    }

    /// <summary>
    /// 销毁排行榜Item预制物
    /// </summary>
    public void CancelTimer()
    {
        if (timerSequence != null)
        {
            timerSequence.Kill();
            timerSequence = null;
        }
    }

    #region  生命周期

    /// <summary>
    /// Each subscription is removed in OnDisable, so a disabled board no longer reacts to these
    /// events.
    /// </summary>
    private void OnEnable()
    {
        EventManager.instance.AddEvent(GameEvent.EndGameStateEnd, EndGameStateEndValue);
        EventManager.instance.AddEvent(GameEvent.IrcClassSwitchNativeToUnity, EndGameStateEndValue);
        EventManager.instance.AddEvent(GameEvent.ClearAllResource, ClearAllResourceValue);

    }

    private void OnDisable()
    {
        EventManager.instance.RemoveEventFunc(GameEvent.EndGameStateEnd, EndGameStateEndValue);
        EventManager.instance.RemoveEventFunc(GameEvent.IrcClassSwitchNativeToUnity, EndGameStateEndValue);
        EventManager.instance.RemoveEventFunc(GameEvent.ClearAllResource, ClearAllResourceValue);
    }

    /// <summary>
    /// However the board goes (cleared, replaced by LoadResource, or with its parent or scene), its
    /// endless timer goes with it.
    /// </summary>
    private void OnDestroy()
    {
        CancelTimer();
    }

    /// <summary>
    /// Destroying the object triggers OnDestroy, which also cancels the timer.
    /// </summary>
    private void ClearAllResourceValue(List<object> data)
    {
        if (this.transform != null)
        {
            Destroy(this.transform.gameObject);
        }
    }

    private void EndGameStateEndValue(List<object> data)
    {
        OnDestory();
    }

    /// <summary>
    /// Cancels the timer at once, then destroys the board.
    /// </summary>
    public void OnDestory()
    {
        CancelTimer();
        if (this.transform != null)
        {
            Destroy(this.transform.gameObject);
        }
    }
    #endregion

}
