/*
 * Top-bar button paired with a tip object that SetTipsEnable shows or hides.
 */
using UnityEngine;
using UnityEngine.UI;
namespace UISystem
{
    public class TopRightBtn : MonoBehaviour
    {
        public GameObject tips;
        public Button btn;

        public void SetTipsEnable(bool bo)
        {
            tips.SetActive(bo);
        }
    }
}
