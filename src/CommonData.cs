/*
 * Shared static helpers for the race UI: timestamp formatting, digit-to-numeral mapping, recursive
 * renderer toggling and a debug-only append log, plus two JsonUtility-backed config records.
 * WriteIntoTxt is the log sink the other race classes call, and it writes nothing unless
 * DebugConfig.isDebug() returns true.
 */
using UnityEngine;
using System;

using System.IO;
using HotUpdate.UI.RaceThrough.DynamicMap.bean;

using HotUpdate.Utils;

public class CommonData
{
    /// <summary>
    /// Local time with fixed zero padding: a four-digit year, two digits from month to second and
    /// three-digit milliseconds, so 7 s and 5 ms end in ":07.005".
    /// </summary>
    public static string GetTime()
    {
        DateTime current = System.DateTime.Now;
        return String.Format("{0:D4}/{1:D2}/{2:D2} {3:D2}:{4:D2}:{5:D2}.{6:D3}",
               current.Year,
               current.Month,
               current.Day,
               current.Hour,
               current.Minute,
               current.Second,
               current.Millisecond);
    }
    //数字转汉字
    public static string NumberToString(string num)
    {
        // Only the strings "1" to "6" map to Chinese numerals; anything else, including "0", "7"
        // or "10", yields a single space rather than an empty string.
        string str = "";
        switch (num)
        {
            case ("1"): str = "一"; break;
            case ("2"): str = "二"; break;
            case ("3"): str = "三"; break;
            case ("4"): str = "四"; break;
            case ("5"): str = "五"; break;
            case ("6"): str = "六"; break;
            default: str = " "; break;
        }
        return str;
    }

    /// <summary>
    /// 隐藏自己的所有子物体
    /// </summary>
    public static void HideAllChildren(Transform parent, bool isShow)
    {
        // Walks every descendant depth-first and sets each Renderer's enabled flag to isShow; the
        // parent's own renderer is left alone, and passing true shows the children rather than
        // hiding them.
        foreach (Transform child in parent)
        {
            Renderer renderer = child.GetComponent<Renderer>();
            if (renderer != null)
            {
                renderer.enabled = isShow;
            }
            if (child.childCount > 0)
            {
                HideAllChildren(child, isShow);
            }
        }
    }

    /// <summary>
    /// 用文件流写入日志文件
    /// </summary>
    /// <param name="message"></param>
    public static void WriteIntoTxt(string message, bool debug = true)
    {
        if (!DebugConfig.isDebug())
        {
            return;
        }
        StreamWriter sw;
        // The name carries only the day of month, so all entries written on days with the same day
        // number share one file, which is created on first use and appended to afterwards.
        FileInfo logFile = new FileInfo(Application.persistentDataPath + "/" + System.DateTime.Now.Day + "_log989" + ".txt");

        if (!logFile.Exists)
        {
            sw = logFile.CreateText();
        }
        else
        {
            sw = logFile.AppendText();
        }
        DateTime current = System.DateTime.Now;
        // Unlike GetTime, this uses {n:D} with no width, so fields are not padded: 7 s and 5 ms
        // print as ":7.5".
        string timeText = string.Format("{0:D}/{1:D}/{2:D} {3:D}:{4:D}:{5:D}.{6:D}",
               current.Year, current.Month, current.Day,
               current.Hour, current.Minute, current.Second, current.Millisecond);

        sw.WriteLine(timeText + " " + message);
        sw.Flush();
        sw.Dispose();
        sw.Close();
    }
}

/// <summary>
/// JsonUtility maps these public fields to JSON keys of the same names; keys missing from the input
/// leave a field at 0.
/// </summary>
[System.Serializable]

public class ControlSpeeds
{
    public int leftPaddle;
    public int maxLeftPaddle;

    public int bothPaddle;

    public static ControlSpeeds CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<ControlSpeeds>(jsonString);
    }

    /// <summary>
    /// 转换成json字符串
    /// </summary>
    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }
}

[System.Serializable]

public class EdgeCollision
{
    public int dizzinessDuration;
    public int reducedSpeed;

    public static EdgeCollision CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<EdgeCollision>(jsonString);
    }

    /// <summary>
    /// 转换成json字符串
    /// </summary>
    public string SaveToString()
    {
        return JsonUtility.ToJson(this);
    }
}
