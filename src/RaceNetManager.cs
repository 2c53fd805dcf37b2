/*
 * Sends pre-class race results and coin events to the server and turns the server's match record
 * into shared state. Each request class is filled from the caller's ids, GameConfig and the
 * student's batchId, then serialised with JsonUtility and posted through NetManager. GetGameRecord
 * is the only call whose answer is used. After NetManager accepts the response, it waits three
 * seconds, copies rank, usedTime, passNum and wordCount into public fields, raises
 * ReachTheEndGameEnd and calls the caller's callback. RaceNetManager.Instance points to whichever
 * instance last ran Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;
using YooAsset;

/// <summary>
/// Request body for reportEatenCoins. JsonUtility writes only public fields, so every field here
/// becomes a JSON key and coinNames becomes a string array.
/// </summary>
[Serializable]
public class ReportCoinDestroy
{
    public int bizId;
    public int stuId;
    public int classId;
    public int planId;
    public int groupId;
    public int batchId;
    public List<string> coinNames;
    public static ReportCoinDestroy CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<ReportCoinDestroy>(jsonString);
    }

    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }


}


/// <summary>
/// Request body for reportStudyCoins. list holds one CoinList entry per resource, and timeStamp is
/// a long holding what RaceConfigManager.GetCurrentUnixTimestampSeconds returns.
/// </summary>
[Serializable]
public class ReportStudyCoins
{
    public int bizId;
    public int stuId;
    public int classId;
    public int planId;
    public int groupId;
    public List<CoinList> list;
    public long timeStamp;
    public int batchId;

    public static ReportStudyCoins CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<ReportStudyCoins>(jsonString);
    }



    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }


}

[Serializable]
public class CoinList
{
    public int resourceId;
    public int num;

    public static CoinList CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<CoinList>(jsonString);
    }

    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }

}
[Serializable]
public class GetGameAward
{
    public int bizId;
    public int stuId;
    public int classId;
    public int planId;
    public int batchId;
    public int groupId;
    public int finishType;
    public static GetGameAward CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<GetGameAward>(jsonString);
    }

    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }
}

/// <summary>
/// Response envelope of getGameRecord. stat, code and msg are handed to NetManager.ProcessSC
/// together with the success and failure callbacks, and data.matchRecord carries the race stats
/// that are copied into RaceNetManager.
/// </summary>
[Serializable]
public class GetGameAwardResult
{
    public int code;
    public int stat;
    public string msg;
    public ResultData data;

    public static GetGameAwardResult CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<GetGameAwardResult>(jsonString);
    }

    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }
}
[Serializable]
public class ResultData
{
    public MatchRecord matchRecord;


    public static ResultData CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<ResultData>(jsonString);
    }

    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }
}
[Serializable]
public class MatchRecord
{
    public int usedTime;
    public int wordCount;
    public int passNum;
    public int finishType;
    public int rank;

    public static MatchRecord CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<MatchRecord>(jsonString);
    }

    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }
}
public class RaceNetManager : MonoBehaviour
{
    public static RaceNetManager Instance;
    public int rank;
    public int usedTime;
    public int wordCount;
    public int passNum;
    /// <summary>
    /// Last request built by GetGameRecord. Retries read their stuId, groupId and finishType back
    /// from here rather than from fresh arguments.
    /// </summary>
    GetGameAward getGameAward;
    /// <summary>
    /// Counts failed getGameRecord attempts in the current chain of retries. Only a call with
    /// isFailRefresh false resets it to zero.
    /// </summary>
    int failIndex;
    private void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// Reports addCoin study coins as a single CoinList entry under GameConfig.studyCoinID. The
    /// server reply is received but ignored.
    /// </summary>
    public void ReportCoin(int stuId, int groupId, int addCoin)
    {
        ReportStudyCoins reportStudyCoins = new ReportStudyCoins();
        reportStudyCoins.stuId = stuId;
        reportStudyCoins.groupId = groupId;
        reportStudyCoins.classId = GameConfig.class_id;
        reportStudyCoins.bizId = GameConfig.biz_id;
        reportStudyCoins.planId = GameConfig.plan_id;
        reportStudyCoins.timeStamp = RaceConfigManager.GetCurrentUnixTimestampSeconds();
        reportStudyCoins.batchId = PlayerData_BeforeClassGame.Instance.stuInfo.batchId;
        CoinList getCoins = new CoinList();
        getCoins.resourceId = GameConfig.studyCoinID;
        getCoins.num = addCoin;
        reportStudyCoins.list = new List<CoinList>() { getCoins };
        string jsonData = reportStudyCoins.SaveToString();
        MonoSinglton<NetManager>.Instance.SendServerMessage("/puzzle/preGame/reportStudyCoins", jsonData, sc =>
        {

        });
    }
    /// <summary>
    /// With isFailRefresh false this starts a new attempt chain. Retry rule in the network branch:
    /// the first failure raises failIndex to 1 and retries, and the second raises it to 2 and
    /// retries. The third raises it to 3 and stops, so at most three requests go out and scCallBack
    /// is told of each failure, up to three times.
    /// </summary>
    public void GetGameRecord(int stuId, int groupId, int finishType, Boolean isFailRefresh = false, Action<GetGameAwardResult> scCallBack = null)
    {
        if (!isFailRefresh)
        {
            failIndex = 0;
        }
        getGameAward = new GetGameAward();
        getGameAward.stuId = stuId;
        getGameAward.groupId = groupId;
        getGameAward.classId = GameConfig.class_id;
        getGameAward.bizId = GameConfig.biz_id;
        getGameAward.planId = GameConfig.plan_id;
        getGameAward.batchId = PlayerData_BeforeClassGame.Instance.stuInfo.batchId;
        getGameAward.finishType = finishType;
        string jsonData = getGameAward.SaveToString();
        // In the editor no request is sent. A fixed result runs through the same ProcessSC path,
        // so the end-of-race flow can be tried without a server, and this branch never retries.
        if (DebugConfig.isEditor())
        {
            GetGameAwardResult getGameAwardResult = GetGameAwardResult.CreateFromJSON("{\"code\":0,\"stat\":1,\"msg\":\"ok\",\"data\":{\"matchRecord\":{\"usedTime\":999,\"passNum\":5,\"wordCount\":1314,\"finishType\":1,\"rank\":3}}}");
            MonoSinglton<NetManager>.Instance.ProcessSC<GetGameAwardResult>(getGameAwardResult, getGameAwardResult.stat, getGameAwardResult.code, getGameAwardResult.msg, sc =>
            {
                // Both the editor and network branches wait 3 seconds before publishing results.
                // Rank, stats and the ReachTheEndGameEnd event only change after that delay.
                DOTween.Sequence().SetDelay(3).AppendCallback(() =>
                {
                    rank = getGameAwardResult.data.matchRecord.rank;
                    usedTime = getGameAwardResult.data.matchRecord.usedTime;
                    passNum = getGameAwardResult.data.matchRecord.passNum;
                    wordCount = getGameAwardResult.data.matchRecord.wordCount;
                    EventManager.instance.SendEvent(GameEvent.ReachTheEndGameEnd, new List<System.Object>() { getGameAwardResult });
                    scCallBack?.Invoke(sc);
                });
            }, failMes =>
            {
                scCallBack?.Invoke(failMes);
            });
        }
        else
        {
            MonoSinglton<NetManager>.Instance.SendServerMessage("/puzzle/preGame/getGameRecord", jsonData, sc =>
            {
                // The raw reply is logged before parsing, so a response that fails to parse still
                // shows up in the log.
                CommonData.WriteIntoTxt("getGameRecord:" + sc, true);
                GetGameAwardResult obj = GetGameAwardResult.CreateFromJSON(sc);
                MonoSinglton<NetManager>.Instance.ProcessSC<GetGameAwardResult>(obj, obj.stat, obj.code, obj.msg, sc =>
                {
                    DOTween.Sequence().SetDelay(3).AppendCallback(() =>
                    {
                        rank = obj.data.matchRecord.rank;
                        usedTime = obj.data.matchRecord.usedTime;
                        passNum = obj.data.matchRecord.passNum;
                        wordCount = obj.data.matchRecord.wordCount;
                        EventManager.instance.SendEvent(GameEvent.ReachTheEndGameEnd, new List<System.Object>() { obj });
                        scCallBack?.Invoke(sc);
                    });
                }, failMes =>
                {
                    scCallBack?.Invoke(failMes);
                    failIndex += 1;
                    if (failIndex < 3)
                    {
                        // The retry passes the same callback along, so a later success still
                        // reaches the original caller.
                        GetGameRecord(this.getGameAward.stuId, this.getGameAward.groupId, this.getGameAward.finishType, true, scCallBack);
                    }

                });
            }, -1);
        }

    }

    /// <summary>
    /// Reports the names of coins removed from the scene. The list is serialised at once, so
    /// changes to coinsName after this call do not alter what is sent; the reply is only logged.
    /// </summary>
    public void ReportCoinDestroy(int stuId, int groupId, List<string> coinsName)
    {
        ReportCoinDestroy reportCoinDestroy = new ReportCoinDestroy();
        reportCoinDestroy.stuId = stuId;
        reportCoinDestroy.groupId = groupId;
        reportCoinDestroy.classId = GameConfig.class_id;
        reportCoinDestroy.bizId = GameConfig.biz_id;
        reportCoinDestroy.planId = GameConfig.plan_id;
        reportCoinDestroy.batchId = PlayerData_BeforeClassGame.Instance.stuInfo.batchId;
        reportCoinDestroy.coinNames = coinsName;
        string jsonData = reportCoinDestroy.SaveToString();
        MonoSinglton<NetManager>.Instance.SendServerMessage("/puzzle/preGame/reportEatenCoins", jsonData, sc =>
        {
            CommonData.WriteIntoTxt("reportEatenCoins result:" + sc, true);
        });
    }
}
