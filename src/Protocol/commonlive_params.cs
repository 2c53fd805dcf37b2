/*
 * Common live-class identifiers for a student, class, plan and class type, converted to and from
 * JSON by JsonUtility using the field names as keys.
 */
using System;
using UnityEngine;

namespace Protocol
{
    [System.Serializable]
    public class commonlive_params
    {
        /// <summary>
        /// 学生id
        /// </summary>
        public int stuId;
        /// <summary>
        /// 班级id
        /// </summary>
        public int classId;
        /// <summary>
        ///上课计划id
        /// </summary>
        public int planId;
        /// <summary>
        ///上课类型,0直播课，1录播课
        /// </summary>
        public int bizId;

        /// <summary>
        /// Fields absent from the JSON keep their default of 0.
        /// </summary>
        public static commonlive_params CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<commonlive_params>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }


}
