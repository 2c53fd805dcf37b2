/*
 * Download progress record (counts, status and message) that converts to and from JSON with
 * Unity's JsonUtility.
 */
using System;

namespace HotUpdate.UI.Common.bean
{
    /// <summary>
    /// 资源下载进度
    /// </summary>
    [Serializable]
    public class ResDownLoadProgressBean
    {
        /// <summary>
        /// 当前正在下载的数量
        /// </summary>
        public int CurrentDownloadCount;
        /// <summary>
        /// 总共要下载的数量
        /// </summary>
        public int TotalDownloadCount;
        /// <summary>
        /// 下载状态枚举
        /// </summary>
        public LoadStatus LoadStatus;
        /// <summary>
        /// 信息
        /// </summary>
        public string msg;
        public static ResDownLoadProgressBean CreateFromJSON(string jsonString)
        {
            // JsonUtility fills only the public fields named in the JSON; any field the JSON lacks
            // keeps its default, so CurrentDownloadCount and TotalDownloadCount read 0.
            return UnityEngine.JsonUtility.FromJson<ResDownLoadProgressBean>(jsonString);
        }
        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }
}
