/*
 * Shape of the rank list reply for Unity's JsonUtility: status fields plus data holding a total
 * and the ranked items, each with student info and rewards. Field names must match the JSON keys,
 * and missing keys keep default values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class RankListResp {
  public int code;
  public int stat;
  public string msg;
  public RankListData data;
  /// <summary>
  /// Nested types need Serializable so that JsonUtility fills them.
  /// </summary>
  [Serializable]
  public class RankListData {
    public int total;
    public List<RankListItem> list;
    public static RankListData CreateFromJSON(string jsonString) {
      return JsonUtility.FromJson<RankListData>(jsonString);
    }
    public string SaveToString() {
      return JsonUtility.ToJson(this);
    }
  }
  [Serializable]
  public class RankListItem {
    /// <summary>
    /// Shown through TimeUtils.getMinuteSecond.
    /// </summary>
    public int usedTime;
    public int wordCount;
    public int passNum;
    /// <summary>
    /// GameResultItem shows the rank only when this is 1.
    /// </summary>
    public int finishType;
    public int rank; 
    public StuInfo stuInfo; 
    public List<RewardItem> rewardList;
    public static RankListItem CreateFromJSON(string jsonString) {
      return JsonUtility.FromJson<RankListItem>(jsonString);
    }
    public string SaveToString() {
      return JsonUtility.ToJson(this);
    }
  }
  [Serializable]
  public class RewardItem {
    public int resourceId;
    public int num;
    public static RewardItem CreateFromJSON(string jsonString) {
      return JsonUtility.FromJson<RewardItem>(jsonString);
    }
    public string SaveToString() {
      return JsonUtility.ToJson(this);
    }
  }
  [Serializable]
  public class StuInfo {
    public string name;
    /// <summary>
    /// GIF URLs and empty values fall back to a random default head.
    /// </summary>
    public string avtarIcon;
    /// <summary>
    /// Mapped to a pet sprite index; unknown ids use index 0.
    /// </summary>
    public int petResourceId;
    /// <summary>
    /// Compared with GameConfig.stu_id to highlight the player's own row.
    /// </summary>
    public int stuId;
    public static StuInfo CreateFromJSON(string jsonString) {
      return JsonUtility.FromJson<StuInfo>(jsonString);
    }
    public string SaveToString() {
      return JsonUtility.ToJson(this);
    }
  }
  public static RankListResp CreateFromJSON(string jsonString) {
    return JsonUtility.FromJson<RankListResp>(jsonString);
  }
  public string SaveToString() {
    return JsonUtility.ToJson(this);
  }
}
