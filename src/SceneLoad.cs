/*
 * Drives the loading screen for scene resources. LoadBaseResource instantiates the screen from the
 * package's SceneLoad prefab, and Start scales the background to cover the canvas. While enabled,
 * the screen listens for DynamicMapProgress events carrying a ResDownLoadProgressBean, and each
 * event updates the slider and text. On success the screen destroys itself half a second later and
 * notifies RaceThroughController. On failure a pooled message box appears, and its OK button loads
 * the BeforeClassGame scene.
 */
using DG.Tweening;

using HotUpdate.UI.Common.bean;

using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class SceneLoad : MonoBehaviour
{
    public GameObject messageBoxObj;
    public Slider slider;
    public Text tips;
    public GameObject bgImage;
    public static void LoadBaseResource()
    {
        // The load is asynchronous, so the instance appears in the Completed callback, not when
        // this method returns.
        GameConfig.package.LoadAssetAsync<GameObject>("SceneLoad").Completed += (handle) =>
        {
            Instantiate<GameObject>(handle.AssetObject as GameObject);
        };
    }

    private void Start()
    {
        //适配背景图
        ScreenAspectRatio();
    }

    private void ScreenAspectRatio() {
        //屏幕宽比高
        RectTransform rect = this.transform.GetComponent<RectTransform>();
        // Cover fit: if the 16:9 design ratio is wider than the canvas, the height is matched and
        // the width grows; otherwise the width is matched. Example: a 1920x1200 canvas (ratio 1.6)
        // takes the first branch and gives 2134x1200, while a 2400x1080 canvas gives 2400x1350.
        float screen = rect.sizeDelta.x / rect.sizeDelta.y;
        Vector2 designSize = new Vector2(1920, 1080);
        float bg = designSize.x / designSize.y;
        RectTransform bgRect = bgImage.transform as RectTransform;      
        if (bg > screen)
        {
            int h = Mathf.CeilToInt(rect.sizeDelta.y);
            int w = Mathf.CeilToInt(h / designSize.y * designSize.x);
            bgRect.sizeDelta = new Vector2(w, h);
        }
        else
        {
            int w = Mathf.CeilToInt(rect.sizeDelta.x);
            int h = Mathf.CeilToInt(w / designSize.x * designSize.y);
            bgRect.sizeDelta = new Vector2(w, h);
        }
        CommonData.WriteIntoTxt("ScreenAspectRatio end", true);
    }

    private void Awake()
    {
        tips.text = "开始加载场景资源 !";
        // The scene's own box stays hidden and serves as the template that ShowMessageBox clones.
        messageBoxObj.SetActive(false);
        CommonData.WriteIntoTxt("开始加载场景资源 -Race!",true);
    }

    private void OnEnable()
    {
        EventManager.instance.AddEvent(GameEvent.DynamicMapProgress, DynamicMapProgressValue);
    }

    private void OnDisable()
    {
        EventManager.instance.RemoveEventFunc(GameEvent.DynamicMapProgress, DynamicMapProgressValue);
    }

    /// <summary>
    /// 销毁 加载场景的屏幕
    /// </summary>
    private void DestroyLoadSceneWindow()
    {
        Destroy(this.transform.gameObject);
    }

    /// <summary>
    /// 更新 加载场景的屏幕
    /// </summary>
    /// <param name="downloadProgressUpdate"></param>
    private void UpdateLoadSceneWindow(ResDownLoadProgressBean downloadProgressUpdate)
    {
        CommonData.WriteIntoTxt("更新加载场景资源进度 -Race!", true);
        // Init and Loading never invoke this callback. It runs after the half-second delay on
        // success and after OK on failure.
        OnHandleProgressEvent(downloadProgressUpdate, msg =>
        {
            CommonData.WriteIntoTxt($"更新加载场景资源进度 -Race==! {downloadProgressUpdate.LoadStatus}", true);
            if (downloadProgressUpdate.LoadStatus == LoadStatus.LoadSuccess)
            {
                DestroyLoadSceneWindow();
                CommonData.WriteIntoTxt($"更新加载场景资源加载成功 -Race00==! {downloadProgressUpdate.LoadStatus}", true);
                if (RaceThroughController.Instance!=null) 
                {
                    RaceThroughController.Instance.SceneBaseSourceDidLoaded();
                    CommonData.WriteIntoTxt("更新加载场景资源加载成功 -Race00==! SceneBaseSourceDidLoaded", true);
                }
                else
                {
                    CommonData.WriteIntoTxt("更新加载场景资源加载成功 -Race00==! 场景基础Canvas 实例化失败", true);
                }                
            }
            else if (downloadProgressUpdate.LoadStatus == LoadStatus.LoadFail)
            {
                // OK on the failure box leaves for the lobby, from which the race is entered again.
                MonoSinglton<SceneManager>.Instance.LoadScene("BeforeClassGame");
            }
        });
    }

    /// <summary>
    /// 动态进度值的接受
    /// </summary>
    /// <param name="data"></param>
    private void DynamicMapProgressValue(List<object> data)
    {
        // Expects the first element to be a ResDownLoadProgressBean; any other type makes the cast
        // throw InvalidCastException.
        UpdateLoadSceneWindow((ResDownLoadProgressBean)data[0]);
    }

    public void OnHandleProgressEvent(ResDownLoadProgressBean resDownLoadProgressBean, Action<string> callback = null)
    {
        if (resDownLoadProgressBean.LoadStatus == LoadStatus.Init)
        {
            tips.text = "开始加载" + resDownLoadProgressBean.msg;
        }
        else if (resDownLoadProgressBean.LoadStatus == LoadStatus.Loading)
        {
            // Example: 3 of 12 sets the slider to 0.25 and the text to "3/12". The cast makes this
            // a float division, so a total of zero yields NaN or infinity rather than an
            // exception.
            slider.value = (float)resDownLoadProgressBean.CurrentDownloadCount / resDownLoadProgressBean.TotalDownloadCount;
            tips.text = string.Format("{0}/{1}", resDownLoadProgressBean.CurrentDownloadCount, resDownLoadProgressBean.TotalDownloadCount);
        }
        else if (resDownLoadProgressBean.LoadStatus == LoadStatus.LoadSuccess)
        {
            tips.text = "资源更新成功，进入场景 !";
            slider.value = (float)resDownLoadProgressBean.CurrentDownloadCount / resDownLoadProgressBean.TotalDownloadCount;
            // The delay keeps the full bar and the success text visible for half a second before
            // the callback, which on success destroys this window.
            DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() =>
            {
                callback?.Invoke("Download complete, entering the game !");
            });
        }
        else if (resDownLoadProgressBean.LoadStatus == LoadStatus.LoadFail)
        {
            tips.text = "加载失败，请检查网络！！！";
            // The failure callback is handed the same string as success. After OK,
            // UpdateLoadSceneWindow leaves the scene for the lobby.
            ShowMessageBox("加载失败 : " + resDownLoadProgressBean.msg, () =>
            {
                callback?.Invoke("Download complete, entering the game !");
            });
        }
        else
        {
            // Any status other than the four handled above throws.
            throw new NotImplementedException($"{resDownLoadProgressBean.LoadStatus}");
        }
    }

    /// <summary>
    /// Pool of cloned boxes; a box becomes reusable once its OK button hides it.
    /// </summary>
    private readonly List<MessageBox> _msgBoxList = new List<MessageBox>();
    private void ShowMessageBox(string content, Action ok, string btnText = "确认")
    {
        MessageBox box = null;
        // Reuses the first inactive box. A new clone is made only when every existing box is still
        // showing, for example when a second failure arrives before the first box is dismissed.
        for (int i = 0; i < _msgBoxList.Count; i++)
        {
            var msgBox = _msgBoxList[i];
            if (!msgBox.ActiveSelf)
            {
                box = msgBox;
                break;
            }
        }
        if (box == null)
        {
            box = new MessageBox();
            // Cloned under the template's parent so the new box shares the template's canvas
            // placement.
            var cloneObj = Instantiate(messageBoxObj, messageBoxObj.transform.parent);
            box.Create(cloneObj);
            _msgBoxList.Add(box);
        }

        box.Show(content, btnText, ok);
    }

    private class MessageBox
    {
        private GameObject _cloneObject;
        private Text _content;
        private Button _btnOK;
        private Text _btnText;
        private Action _clickOK;

        public bool ActiveSelf
        {
            // Reads activeSelf, the object's own flag, whatever the state of its parents.
            get { return _cloneObject.activeSelf; }
        }

        public void Create(GameObject cloneObject)
        {
            _cloneObject = cloneObject;
            _content = cloneObject.transform.Find("txt_content").GetComponent<Text>();
            _btnOK = cloneObject.transform.Find("btn_ok").GetComponent<Button>();
            _btnText = cloneObject.transform.Find("btn_ok/Text").GetComponent<Text>();
            // Runs the callback first, then Hide, which clears the callback and deactivates the
            // clone so ShowMessageBox can reuse it.
            _btnOK.onClick.AddListener(() =>
            {
                _clickOK?.Invoke();
                Hide();
            });
        }

        public void Hide()
        {
            _content.text = string.Empty;
            _btnText.text = string.Empty;
            _clickOK = null;
            _cloneObject.SetActive(false);
        }

        public void Show(string content, string btnText, Action clickOK)
        {
            _content.text = content;
            _btnText.text = btnText;
            _clickOK = clickOK;
            _cloneObject.SetActive(true);
            // Made the last sibling so it draws above earlier boxes under the same parent.
            _cloneObject.transform.SetAsLastSibling();
        }
    }
}
