/*
 * Resource counter whose text is the number shown and which animates changes.
 */
using DG.Tweening;
using StaticConfig;
using TMPro;
using UnityEngine;

namespace UISystem
{
    public class TopLeftItem : MonoBehaviour
    {
        public TMP_Text textCom;

        public float duration = 0.3f;
        /// <summary>
        /// Parses the current text as the start value, so it must hold a plain integer. A positive
        /// old value tweens to the new one over duration, e.g. 120 to 90 in 0.3 s; zero or less
        /// sets the text at once.
        /// </summary>
        public void SetValue(int value)
        {
            int old = int.Parse(textCom.text);
            if (old > 0)
            {
                DOTween.To(x => textCom.text = ((int)x).ToString(), old, value, duration);
                return;
            }

            textCom.text = $"{value}";
        }

        public void SetEnable(bool enable)
        {
            gameObject.SetActive(enable);
        }
    }
}
