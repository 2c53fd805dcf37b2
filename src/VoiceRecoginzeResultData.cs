/*
 * JSON shapes for pronunciation evaluation, read and written with Unity's JsonUtility, which maps
 * public fields by name, so field names must match the JSON keys and absent keys keep default
 * values. A stored result nests as VoiceRecoginzeResult.recResult, then
 * RecoginzeResultData.asr_content, then RecContentResultData.nbest, a list of per-word
 * RecResult_snt_detail scores that ParseWords pairs with words by position. [Serializable] lets
 * JsonUtility handle these classes as nested fields and list items. VoiceRecSubmitResult carries
 * ids, scores and a RecScene, and here it is only written out.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RecScene
{
    public int totalAnswerTime;
    public int answerNum;
    public int ts;

    public static RecScene CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<RecScene>(jsonString);
    }

    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }
}

[System.Serializable]
public class RecResult_snt_detail
{
    public string word; 
    public int score;  

    public static RecResult_snt_detail CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<RecResult_snt_detail>(jsonString);
    }

    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }
}

[System.Serializable]
public class RecContentResultData
{
    public int pron_score; //发音分数
    public List<RecResult_snt_detail> nbest; //发音详细
    public int total_score; //综合评分
    public int cont_score; //内容 流利度分数
    public int integrity; //完整度分值
    public int speech_duration; //语速分数
    public float volume;
    public int new_sen_idx;

    public static RecContentResultData CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<RecContentResultData>(jsonString);
    }

    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }
}

[System.Serializable]
public class RecoginzeResultData
{
    public int errCode;
    public bool finish;
    public RecContentResultData asr_content;

    public string testId;

    public static RecoginzeResultData CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<RecoginzeResultData>(jsonString);
    }

    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }
}

[System.Serializable]
public class VoiceRecoginzeResult
{
    public float volume;
 
    public int type;

    public string content;
    public RecoginzeResultData recResult;

    public static VoiceRecoginzeResult CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<VoiceRecoginzeResult>(jsonString);
    }

    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }
}


[System.Serializable]
public class VoiceRecSubmitResult
{
    public int bizId;

    public int stuId;

    public int classId;

    public int planId;
    public int groupId;

    public int fluencyScore; //流利度分数
    public int volumeScore; //音量分数
    public int totalScore; //综合评分
    public int pronScore; //发音分数

    public int batchId;

    public int topicId;
    public RecScene scene;



    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }


    /// <summary>
    /// Fills only the student, plan, class, biz, group and batch ids from GameConfig and the
    /// PlayerData_BeforeClassGame singleton; the scores, topicId and scene stay at defaults for the
    /// caller to set.
    /// </summary>
    public static VoiceRecSubmitResult GetSubmitResultBaseParams()
    {
        VoiceRecSubmitResult result = new VoiceRecSubmitResult();
        result.stuId = GameConfig.stu_id;
        result.planId = GameConfig.plan_id;
        result.classId = GameConfig.class_id;
        result.bizId = GameConfig.biz_id;
        result.groupId = PlayerData_BeforeClassGame.Instance.stuInfo.groupId;
        result.batchId = PlayerData_BeforeClassGame.Instance.stuInfo.batchId;
        return result;
    }
}
