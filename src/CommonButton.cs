using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


/// <summary>
/// A press that is released within 0.36 seconds counts as a click. Holding longer fires
/// onPointerHold every frame until the pointer is released.
/// </summary>
public class CommonButton : MonoBehaviour,IPointerDownHandler,IPointerUpHandler
{
    //单机安下
    public Action onPointerDown;
    //安下抬起
    public Action onPointerUp;
    //长按
    public Action onPointerHold;
    //单机完成
    public Action onClick;

    public Button button;
    private float clickTime;
    private const float clickInterval = 0.36f;
    private bool isClick;
    //按下的事件 
    public void OnPointerDown(PointerEventData eventData) {
        if (!button.interactable)
        {
            return;
        }

        isClick = true;
        // realtimeSinceStartup is used, so the click window ignores the time scale.
        clickTime = Time.realtimeSinceStartup + clickInterval;
        onPointerDown?.Invoke();
    }
    // 抬起的事件
    public void OnPointerUp(PointerEventData eventData) {
        // Release always clears the press. A disabled button fires no click; when no onPointerUp
        // handler is set, a click fires however long the hold lasted.
        isClick = false;
        onPointerUp?.Invoke();
        if (button.interactable && (Time.realtimeSinceStartup <= clickTime || (onPointerUp == null && onClick!=null)))
        {
            //点击
            onClick?.Invoke();
        }
    }

    private void Start()
    {
        button = GetComponent<Button>();
    }

    private void Update()
    {
        if (button.interactable && isClick)
        {
            if (Time.realtimeSinceStartup > clickTime)
            {
                onPointerHold?.Invoke();
            }
        }
    }

    public bool CurBtnClickStatus()
    {
        return isClick;
    }
}
