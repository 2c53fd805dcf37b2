/*
 * Network error panel. Its retry button calls the callback set by UpdateActionCallBack; its back
 * button drops that callback, hides the panel and quits the game through NativeManager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NetErrorPanel : MonoBehaviour
{
    public Button refreshBtn;
    public Button backBtn;

    private Action<string> refreshCallBack;
    
    public void UpdateActionCallBack(Action<string> scCallBack = null)
    {
        this.refreshCallBack = scCallBack;
    }
    // Start is called before the first frame update
    void Start()
    {
       refreshBtn.onClick.AddListener(RefreshBackPackData);
       backBtn.onClick.AddListener(ExitScence);
    }

    private void RefreshBackPackData()
    {
        // Does nothing until a callback has been set.
        refreshCallBack?.Invoke("点击重试");
    }
    
    //退出场景
    private void ExitScence()
    {
        refreshCallBack = null;
        gameObject.SetActive(false);
        NativeManager.QuitGame(string.Empty);
    }
}
