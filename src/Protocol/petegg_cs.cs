/*
 * Describes the request and response for two ball operations, ballsaccelerated and ballsincubate.
 * Each response wraps stat, code, trace_id and msg around a record holding the ball's ids,
 * appearance ids, hatch times and day counts. Data and ballsincubate_sc_Data have the same fields,
 * except that Data adds remain_energy and cost_energy. Every type converts through Unity's
 * JsonUtility.
 */
using System;
using UnityEngine;

namespace Protocol
{
    [Serializable]
    public class ballsaccelerated_cs
    {
        public int ball_id;
        public int stu_id;
        //扩充参数：1 使用加速丹，2 使用神兽丹
        public int resource_id;
        /// <summary>
        /// Sent as given, with no range check here. Reads as 0 if it is left unset before
        /// SaveToString.
        /// </summary>
        public int action_num;

        public static ballsaccelerated_cs CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<ballsaccelerated_cs>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    /// <summary>
    /// Because this record is a separate class from ballsincubate_sc_Data, a field added to the
    /// shared shape has to be added to both.
    /// </summary>
    [Serializable]
    public class Data
    {
        public int ball_id;
        public int stu_id;
        public int background_color_id;
        public int arabesques_id;
        public int arabesques_shape_id;
        public int create_time;
        /// <summary>
        /// Each time arrives twice, as an int and as a preformatted string. The two are parsed
        /// independently, and nothing here keeps them consistent.
        /// </summary>
        public string create_time_format;
        public int status;
        public int hatch_start_time;
        public string hatch_start_time_format;
        public int hatch_end_time;
        public string hatch_end_time_format;
        public int accelerated_day;
        public int modify_time;
        public string modify_time_format;
        public int hatch_day;
        /// <summary>
        /// hatch_day, hatch_condition_day and accelerated_day are stored as sent. This class does
        /// not compare them or derive hatching progress from them.
        /// </summary>
        public int hatch_condition_day;
        public int hatch_hour;
        public string hatch_title;
        /// <summary>
        /// These two energy fields exist only on this record, so incubate responses carry no energy
        /// values.
        /// </summary>
        public int remain_energy;
        public int cost_energy;
        public static Data CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<Data>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class ballsaccelerated_sc
    {
        public int stat;
        public int code;
        /// <summary>
        /// A string kept alongside msg. It is parsed but not used by anything in this file.
        /// </summary>
        public string trace_id;
        public string msg;
        public Data data;

        public static ballsaccelerated_sc CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<ballsaccelerated_sc>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }



    [Serializable]
    public class ballsincubate_cs
    {
        public int ball_id;
        public int stu_id;
        public static ballsincubate_cs CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<ballsincubate_cs>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class ballsincubate_sc_Data
    {
        public int ball_id;
        public int stu_id;
        public int background_color_id;
        public int arabesques_id;
        public int arabesques_shape_id;
        public int create_time;
        public string create_time_format;
        public int status;
        public int hatch_start_time;
        public string hatch_start_time_format;
        public int hatch_end_time;
        public string hatch_end_time_format;
        public int accelerated_day;
        public int modify_time;
        public string modify_time_format;
        public int hatch_day;
        public int hatch_condition_day;
        public int hatch_hour;
        public string hatch_title;
        public static ballsincubate_sc_Data CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<ballsincubate_sc_Data>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }

    [Serializable]
    public class ballsincubate_sc
    {
        public int stat;
        public int code;
        public string trace_id;
        public string msg;
        public ballsincubate_sc_Data data;

        public static ballsincubate_sc CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<ballsincubate_sc>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }
}
