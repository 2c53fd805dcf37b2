/*
 * Screen shape helpers that treat the longer screen side as width and the shorter side as height,
 * so the results match in portrait and landscape.
 */
using UnityEngine;


public class ScreenUtils
{
    //判断是否是pad
    public static bool isPad()
    {
        float width = Screen.width;
        float height = Screen.height;
        if (Screen.width < Screen.height)
        {
            height = Screen.width;
            width = Screen.height;
        }

        // For example, 2048x1536 gives 1.33 and counts as a pad, while 1920x1080 gives 1.78 and
        // does not.
        if (width / height < 1.5f)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// 竖屏先判断长宽 横屏直接可以用
    /// </summary>
    /// <returns></returns>
    public static float getWidth()
    {
        
        float width = Screen.width;
        // Returns the longer side.
        if (Screen.width < Screen.height)
        {
            width = Screen.height;
        }
        return width;
    }
    /// <summary>
    /// 竖屏先判断长宽 横屏直接可以用
    /// </summary>
    /// <returns></returns>
    public static float getHeight()
    {
        float height = Screen.height;
        // Returns the shorter side.
        if (height > Screen.width)
        {
            height = Screen.width;
        }
        return height;
    }
}
