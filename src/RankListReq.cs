/*
 * JSON request body for the rank list; SaveToString produces the string that GameResultRankNet
 * sends.
 */
using System;
using UnityEngine;
[Serializable]
public class RankListReq {
  public int bizId;
  public int stuId;
  public int classId;
  public int planId;
  public int groupId;
  public int batchId;
  public static RankListReq CreateFromJSON(string jsonString) {
    return JsonUtility.FromJson<RankListReq>(jsonString);
  }
  public string SaveToString() {
    return JsonUtility.ToJson(this);
  }
}
