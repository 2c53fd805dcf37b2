/*
 * Marks a button label as clickable or not by its alpha: fully opaque white when clickable, 60%
 * opaque white otherwise.
 */
using TMPro;
using UnityEngine;

public class StatusUtils
{
    //设置按钮是否可点击
    public static void isCanButtonClick(bool isCanClick, TMP_Text text)
    {
        TextMeshProUGUI textMeshPro = text.GetComponent<TextMeshProUGUI>();
        if (isCanClick)
        {
            textMeshPro.color = new Color(1,1,1,1f);
        }
        else
        {
            textMeshPro.color = new Color(1,1,1,0.6f);
        }
    }
}
