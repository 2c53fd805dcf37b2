/*
 * Pairs a background color id with an arabesques_id and converts them to and from JSON with
 * JsonUtility, whose keys are the field names as written, so renaming a field changes the JSON.
 */
using System;

namespace BeforeClassGame.Interaction.bean
{
    /// <summary>
    /// 彩蛋请求/响应数据
    /// </summary>
    [System.Serializable]
    public class EggCompoundBean
    {
        public int background_color_id;
        public int arabesques_id;

        public EggCompoundBean(int backgroundColorId, int arabesquesId)
        {
            background_color_id = backgroundColorId;
            arabesques_id = arabesquesId;
        }

        public static EggCompoundBean CreateFromJSON(string jsonString)
        {
            return UnityEngine.JsonUtility.FromJson<EggCompoundBean>(jsonString);
        }

        public string SaveToString()
        {
            return UnityEngine.JsonUtility.ToJson(this);
        }
    }
}
