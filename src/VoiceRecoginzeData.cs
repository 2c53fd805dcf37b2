/*
 * Settings for one pronunciation evaluation request, turned into JSON by SaveToString through
 * Unity's JsonUtility.
 */
using UnityEngine;

public class VoiceRecoginzeData
{

    public string content;
    public bool isChinese; 
    public int timeOutLength;//超时未发言
    public int type;//评测类型
    public bool discardResult;//取消本次评测 不再返回后台结果
   
    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
     
    }

}
