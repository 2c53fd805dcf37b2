/*
 * Stores and reads pronunciation-evaluation results as text files under
 * Application.persistentDataPath, named by GameConfig.plan_id and the content id, so a result is
 * found only under the same plan id. Writing replaces any earlier file; reading a missing file
 * logs an error and returns null.
 */
using HotUpdate.Tools;
using System.IO;
using UnityEngine;

public class RecoginzeResultFile
{
    /// <summary>
    /// 写入发音评测结果文件
    /// </summary>
    /// <param name="content">内容</param>
    /// <param name="contenttId">写入文件名</param>
    public static void WriteRecoginzeResultFile(string content, int contenttId)
    {
        var fileString = $"/recoginzeResult_{GameConfig.plan_id}_{contenttId}.txt";
        File.WriteAllText(Application.persistentDataPath + fileString, content);
    }

    /// <summary>
    /// 读取对应ID的发音评测结果文件
    /// </summary>
    /// <param name="contenttId">文件ID</param>
    /// <returns></returns>
    public static string ReadRecoginzeResultFile(int contenttId)
    {
        var fileString = $"/recoginzeResult_{GameConfig.plan_id}_{contenttId}.txt";
        string filePath = Application.persistentDataPath + fileString;
        if (File.Exists(filePath))
        {
            return File.ReadAllText(filePath);
        }
        else
        {
            DebugLogger.LogError("Score file does not exist.");
            return null;
        }
    }
}
