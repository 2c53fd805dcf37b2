/*
 * Maps six emoji indices, 0 to 5, to bracketed tags and back. The two switches are inverse for
 * these six, e.g. index 3 gives [666] and [666] gives 3.
 */
using UnityEngine;
namespace BeforeClassGame.Interaction.utils
{
    public class EmojiUtils
    {
        /// <summary>
        /// An index outside 0 to 5 yields an empty string.
        /// </summary>
        public static string parseEmojiIndexToContent(int index)
        {
            string result = "";
            switch (index)
            {
                case 0:
                    result = "[加油]";
                    break;
                case 1:
                    result = "[1]";
                    break;
                case 2:
                    result = "[2]";
                    break;
                case 3:
                    result = "[666]";
                    break;
                case 4:
                    result = "[ok]";
                    break;
                case 5:
                    result = "[捂脸哭]";
                    break;
            }
            return result;
        }

        /// <summary>
        /// Any unknown tag yields 0, the same as the first tag, so a caller cannot tell an unknown
        /// tag from that one.
        /// </summary>
        public static int parseEmojiContentToIndex(string content)
        {
            int result = 0;
            switch (content)
            {
                case "[加油]":
                    result = 0;
                    break;
                case "[1]":
                    result = 1;
                    break;
                case "[2]":
                    result = 2;
                    break;
                case "[666]":
                    result = 3;
                    break;
                case "[ok]":
                    result = 4;
                    break;
                case "[捂脸哭]":
                    result = 5;
                    break;
            }
            return result;
        }
    }
}
