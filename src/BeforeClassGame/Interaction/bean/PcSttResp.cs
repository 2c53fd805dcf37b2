/*
 * One speech-to-text callback result: an empty error means success, updating true marks interim
 * text, and updateText replaces any earlier text.
 */
using UnityEngine;

namespace BeforeClassGame.Interaction.bean
{
    public class PcSttResp
    {
        public string updateText;
        public bool updating;
        public string error;

        public static PcSttResp CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<PcSttResp>(jsonString);
        }

        public string SaveToString()
        {
            return JsonUtility.ToJson(this);
        }
    }
}
