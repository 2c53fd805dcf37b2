/*
 * Shows a frame rate on a UI Text: Update counts frames, and each time the real-time deadline set
 * in Start passes, it turns the count into frames per second and moves the deadline on.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetFPS : MonoBehaviour
{
    // 常量
    private const float fpsMeasurePeriod = 0.5f;
    private const string display = "{0}";

    // 用于计算FPS的变量
    private int m_FpsAccumulator;           // 累积的帧数
    private float m_FpsNextPeriod;          // 下一测量周期的时间
    private int m_CurrentFps;               // 当前的FPS值

    // UI文本显示组件
    public Text mText;

    // Start 在第一帧更新之前调用
    void Start()
    {
        m_FpsNextPeriod = Time.realtimeSinceStartup + fpsMeasurePeriod;
    }

    // Update 每帧调用一次
    void Update()
    {
        // 累加帧数
        m_FpsAccumulator++;

        // 检查是否到了测量周期
        if (Time.realtimeSinceStartup > m_FpsNextPeriod)
        {
            // 计算当前FPS值
            m_CurrentFps = (int)(m_FpsAccumulator / fpsMeasurePeriod);
            // 重置累积帧数
            m_FpsAccumulator = 0;
            // 更新下一测量周期的时间
            m_FpsNextPeriod += fpsMeasurePeriod;
            // 更新UI文本
            mText.text = string.Format(display, m_CurrentFps) + " FPS";
        }
    }
}
