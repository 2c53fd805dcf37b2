/*
 * Holds race tuning as static fields read by the race managers: speeds, stun length, score boost
 * values, camera and race positions, and timers. OnDestory resets the per-level data between
 * races. The speed and position fields keep whatever values were last assigned.
 */
using System;
using System.Collections.Generic;
using TMPro;
using YooAsset;
using static IRCManager;

public class RaceConfigManager
{
    public static string speedRule;
    public static string petSpeedRule;

    /// <summary>
    /// Null until something assigns it; OnDestory clears it only when it was assigned.
    /// </summary>
    public static Dictionary<int, int> LevelSpeed;

    /// <summary>
    /// Default speeds. RaceColliderManager uses UpSpeed_Normal and UPSpeed_Reduced as the boat's
    /// upward velocity after a hit.
    /// </summary>
    public static float UpSpeed_Normal = 180;
    public static float UpSpeed_Acc = 360;
    public static float LeftSpeed_Normal = 270;
    public static float UPSpeed_Reduced = 90;
    public static float LeftSpeed_AccMax = 400;

    // 碰撞惩罚
    public static float dizzinessDuration = 0.5f;  //头晕特效时间 0.5s

    //分数加成
    public static float boostDurationByScore60 = 3.5f;
    public static float boostDurationByScore80 = 7f;

    public static float addVelocityByScore70 = 75;
    public static float addVelocityByScore80 = 95;
    public static float addVelocityByScore90 = 115;

    public static float GameOverPos = 520;

    #region 游戏区域
    /// <summary>
    /// The camera follows only while the player's y is above 10 and at most 517.
    /// </summary>
    public static float CameraFollowStartPos = 10, CameraFollowOffPos = 517;
    public static float initPlayerPosY = 0, startPointerPos = 0,  endPointerPos = 0;
    public static float[] readyToEvalPos = null;
    public static float[] evalEndPos = null;
    public static float airWallPos = 0;
    #endregion

    public static int currentAnswerPanelType = -1;
    public static int countEnddownTime = 57;
    public static int ObservatePlayerDelay = 6;


    #region 通用方法
    /// <summary>
    /// 获取当前UTC Unix时间戳（秒）
    /// </summary>
    public static long GetCurrentUnixTimestampSeconds()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }
    public static void OnDestory()
    {
        LevelSpeed?.Clear();
        readyToEvalPos = null;
        evalEndPos = null;
    }
    #endregion


}
