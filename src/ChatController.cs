/*
 * Drives the chat panel. It keeps the message history, takes incoming IRC chat events, and
 * refreshes or appends to a looping scroll list, with an unread badge for messages that arrive off
 * screen. Incoming messages show the panel, and a 5 second DOTween sequence hides it again unless
 * the list is being pressed. Hiding clears the real-time list, so the next appearance starts fresh
 * until a press or a tap on the badge switches to the full history. Emoji, text and voice input
 * open popups or send hot words through IRCManager. Sending one's own message starts a 3 second
 * click cooldown, and server close messages can disable the input buttons.
 */
using System;
using System.Collections.Generic;
using BeforeClassGame.Interaction.bean;
using DG.Tweening;
using Protocol;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using YooAsset;

public class ChatController : MonoBehaviour
{
    /// <summary>
    /// Full history of every received message. It is only ever appended to.
    /// </summary>
    private List<ircmessage_sc_chat> chatDataList = new List<ircmessage_sc_chat>();
    /// <summary>
    /// Messages received since the panel last hid. showChatWindow(false) clears it.
    /// </summary>
    private List<ircmessage_sc_chat> realTimeDataList = new List<ircmessage_sc_chat>();
    /// <summary>
    /// Always a reference to one of the two lists above, never a copy, so later Adds to that list
    /// show through to the scroll.
    /// </summary>
    private List<ircmessage_sc_chat> chatList = new List<ircmessage_sc_chat>();

    public UISystem.ChatLoopScroll scroll;
    public GameObject content;
    private GameObject emojiClose;
    private GameObject RemindNumBg;
    private GameObject RemindNumBgNum;
    private GameObject emojiWindow;
    private GameObject clearScreen;
    [Header("清屏")] public Sprite[] clearScreenSprits;
    private bool isEmojiWindowOpen;

    private bool isClearScreen;

    private GameObject bottomEmoji;
    private GameObject bottomtext;
    private GameObject bottomAudio;
    private ChatReq chatReq;
    private Sequence scrollHide;

    /// <summary>
    /// Held while the scroll is pressed; the auto-hide callback checks it and will not hide the
    /// panel then.
    /// </summary>
    private bool pointerDown;

    /// <summary>
    /// Unread count shown on the badge. It is reset whenever the list reaches the bottom, the badge
    /// is tapped or the panel hides.
    /// </summary>
    private int contentNum;
    private string numContent;

    /// <summary>
    /// Set by the chatWordAll close message. It is combined with open in IrcClose_ChatValue.
    /// </summary>
    private bool disable;
    private int countdownTime;
    private Tween countdownTween;
    /// <summary>
    /// True during the post-send cooldown; the three input buttons then only show a tip.
    /// </summary>
    private bool forbiddenClick;

    private bool isAllChatData;

    /// <summary>
    /// Set by the chatAll close message. It starts true, so chat is usable until a close message
    /// says otherwise.
    /// </summary>
    private bool open = true;
    private bool isChatShow;

    // Start is called before the first frame update
    void Start()
    {
        InitView();
        InitListener();
    }

    //mock测试
    void debugData()
    {
        // Editor mock: the first message arrives after 2 seconds. The second and third are
        // scheduled from inside that callback on separate sequences, so both arrive about 2
        // seconds later, at nearly the same time.
        DOTween.Sequence().SetDelay(2).AppendCallback(delegate()
        {
            //模拟发言
            ircmessage_sc_chat chat = new ircmessage_sc_chat();
            ircmessage_sc_chat_bean ircMessageScChatBean = new ircmessage_sc_chat_bean();
            ircMessageScChatBean.msg =
                "是打发斯蒂芬三顿饭啊好啊好啊好啊好啊好啊好啊好啊好啊好啊好啊好啊好啊好啊好啊好啊好啊";
            ircMessageScChatBean.chatType = 0;
            chat.sender = "t——";
            ircMessageScChatBean.stuId = GameConfig.stu_id.ToString();
            chat.messageInfo = ircMessageScChatBean;
            chatDataList.Add(chat);
            EventManager.instance.SendEvent(GameEvent.IrcChatNativeToUnity, new List<object> { chat });

            DOTween.Sequence().SetDelay(2).AppendCallback(delegate()
            {
                //模拟发言
                ircmessage_sc_chat secondChat = new ircmessage_sc_chat();
                ircmessage_sc_chat_bean secondChatBean = new ircmessage_sc_chat_bean();
                secondChatBean.msg =
                    "是打发斯蒂芬三顿饭啊好啊好啊好啊好啊好啊好啊好啊好啊好啊好啊好啊好啊好啊好啊好啊好啊";
                secondChatBean.chatType = 0;
                secondChat.sender = "v——";
                secondChatBean.stuId = GameConfig.stu_id.ToString();
                secondChat.messageInfo = secondChatBean;
                chatDataList.Add(secondChat);
                EventManager.instance.SendEvent(GameEvent.IrcChatNativeToUnity, new List<object> { secondChat });
            });
            DOTween.Sequence().SetDelay(2).AppendCallback(delegate()
            {
                //模拟发言
                ircmessage_sc_chat thirdChat = new ircmessage_sc_chat();
                ircmessage_sc_chat_bean thirdChatBean = new ircmessage_sc_chat_bean();
                thirdChatBean.msg =
                    "啊好啊好好啊好啊好啊好啊";
                thirdChatBean.chatType = 0;
                thirdChat.sender = "——";
                thirdChatBean.stuId = GameConfig.stu_id.ToString();
                thirdChat.messageInfo = thirdChatBean;
                chatDataList.Add(thirdChat);
                EventManager.instance.SendEvent(GameEvent.IrcChatNativeToUnity, new List<object> { thirdChat });
            });
        }); // 模拟服务器发言延迟
    }

    private void InitView()
    {
        emojiClose = transform.Find("EmojiClose").gameObject;
        emojiWindow = transform.Find("ChatWindow/EmojiWindow").gameObject;
        RemindNumBg = transform.Find("ChatWindow/RemindNumBg").gameObject;
        RemindNumBgNum = transform.Find("ChatWindow/RemindNumBg/RemindNum").gameObject;
        clearScreen = transform.Find("ChatWindow/BottomIcons/clearScreen").gameObject;
        bottomEmoji = transform.Find("ChatWindow/BottomIcons/emoji").gameObject;
        bottomtext = transform.Find("ChatWindow/BottomIcons/text").gameObject;
        bottomAudio = transform.Find("ChatWindow/BottomIcons/audio").gameObject;

        // The panel starts hidden with the badge off; the first incoming message shows it.
        showChatWindow(false);
        RemindNumBg.SetActive(false);
        contentNum = 0;
    }

    //聊天区域设置清屏
    private void setClearScreen()
    {
        // Toggles. Clear screen on hides the input icons and the list, closes the emoji window,
        // uses sprite 0 and logs "turn_off"; off restores them and uses sprite 1.
        // clearScreenSprits needs two entries.
        isClearScreen = !isClearScreen;
        bottomEmoji.SetActive(!isClearScreen);
        bottomtext.SetActive(!isClearScreen);
        bottomAudio.SetActive(!isClearScreen);
        // The list is visible only when both the screen is not cleared and the panel is shown, the
        // same rule showChatWindow applies.
        scroll.gameObject.SetActive(!isClearScreen && isChatShow);

        if (isClearScreen)
        {
            setEmojiWindow(false);
            clearScreen.GetComponent<Image>().sprite = clearScreenSprits[0];
            LogLiveSnoEvent("clearScreen", "", "", "", "turn_off");
        }
        else
        {
            clearScreen.GetComponent<Image>().sprite = clearScreenSprits[1];
            LogLiveSnoEvent("clearScreen", "", "", "", "turn_on");
        }
    }

    //聊天区域设置表情输入区域打开与关闭
    private void setEmojiWindow(bool isOpen)
    {
        // Keeps the flag and both objects in step, so the emoji button can toggle and the close
        // overlay can shut it.
        isEmojiWindowOpen = isOpen;
        emojiWindow.SetActive(isOpen);
        emojiClose.SetActive(isOpen);
    }

    //初始化按钮监听
    private void InitListener()
    {
        // 刷新聊天区域
        RemindNumBg.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Jumps to the full history and resets the unread badge. The history stays the shown
            // list, as on pointer down, so the next message refreshes or appends against it.
            isAllChatData = true;
            chatList = chatDataList;
            scroll.RefreshList(chatDataList, 0);
            RemindNumBg.SetActive(false);
            contentNum = 0;
        });

        //关闭表情窗体
        emojiClose.GetComponent<Button>().onClick.AddListener(() => { setEmojiWindow(false); });

        //打开表情输入
        bottomEmoji.GetComponent<Button>().onClick.AddListener(() =>
        {
            // While the post-send cooldown from startClickCooldown runs, the input buttons only show the
            // remaining seconds.
            if (forbiddenClick)
            {
                TipsPanel.Instance.ShowTips(string.Format("{0}秒后才能再次点击!", countdownTime), 1f, false);
                return;
            }
            setEmojiWindow(!isEmojiWindowOpen);
        });
        //聊天区域设置清屏
        clearScreen.GetComponent<Button>().onClick.AddListener(() => { setClearScreen(); });
        //打开键盘输入（文本输入）
        bottomtext.GetComponent<Button>().onClick.AddListener((() =>
        {
            if (forbiddenClick)
            {
                TipsPanel.Instance.ShowTips(string.Format("{0}秒后才能再次点击!", countdownTime), 1f, false);
                return;
            }
            setEmojiWindow(false);
            // The input prefab loads asynchronously. It receives 1 for text mode and 2 for voice
            // mode through SendMessage; the handle is released once the popup is instantiated.
            GameConfig.package.LoadAssetAsync<GameObject>("ChatPcInput").Completed += (handle) =>
            {
                // Instantiated under this panel; the popup picks its mode from the int sent to
                // getChatPcInputData.
                GameObject.Instantiate((GameObject)handle.AssetObject, transform).SendMessage("getChatPcInputData",
                    1);
                handle.Release();
            };
        }));

        //打开键盘输入（语音输入）
        bottomAudio.GetComponent<Button>().onClick.AddListener((() =>
        {
            if (forbiddenClick)
            {
                TipsPanel.Instance.ShowTips(string.Format("{0}秒后才能再次点击!", countdownTime), 1f, false);
                return;
            }
            setEmojiWindow(false); //语音输入展示
            GameConfig.package.LoadAssetAsync<GameObject>("ChatPcInput").Completed += (handle) =>
            {
                GameObject.Instantiate((GameObject)handle.AssetObject, transform).SendMessage("getChatPcInputData",
                    2);
                handle.Release();
            };
        }));
    }

    // Update is called once per frame
    void Update()
    {
        // Badge bookkeeping is skipped while the main scene is inactive.
        if (!GameConfig.mainscene_active)
        {
            return;
        }

        // Reaching the bottom, whether by the user scrolling or by a refresh, counts as having
        // read everything.
        if (scroll.isScrollBottom())
        {
            contentNum = 0;
            RemindNumBg.SetActive(false);
        }
    }

    void OnEnable()
    {
        //表情选择
        EventManager.instance.AddEvent(GameEvent.SelectHotWord, HotWordValue);
        //接受信息
        EventManager.instance.AddEvent(GameEvent.IrcChatNativeToUnity, IrcChatNativeToUnityValue);
        EventManager.instance.AddEvent(GameEvent.IrcClose_Chat, IrcClose_ChatValue);

        // 重置资源
        EventManager.instance.AddEvent(GameEvent.ClearAllResource, ClearAllResourceValue);

        // Subscribed here and removed in OnDisable, so the event handlers and the scroll hook come
        // and go together with the component's enabled state.
        scroll.ls.OnPointerDownChanged += OnScrollPointerDownChanged;
    }

    void OnDestroy()
    {
        // A pending hide would otherwise call showChatWindow on destroyed objects.
        if (scrollHide != null)
        {
            scrollHide.Kill(false);
        }
    }

    void OnDisable()
    {
        //表情选择
        EventManager.instance.RemoveEventFunc(GameEvent.SelectHotWord, HotWordValue);
        //接受信息
        EventManager.instance.RemoveEventFunc(GameEvent.IrcChatNativeToUnity, IrcChatNativeToUnityValue);
        EventManager.instance.RemoveEventFunc(GameEvent.IrcClose_Chat, IrcClose_ChatValue);
        EventManager.instance.RemoveEventFunc(GameEvent.ClearAllResource, ClearAllResourceValue);

        scroll.ls.OnPointerDownChanged -= OnScrollPointerDownChanged;
    }

    private void ClearAllResourceValue(List<object> data)
    {
        if (transform != null)
        {
            // Destroys the whole chat panel object, not just this component.
            Destroy(transform.gameObject);
        }
    }

    //滚动区域进入事件监听
    void OnScrollPointerDownChanged(bool pointerDown)
    {
        //加载全部聊天数据
        this.pointerDown = pointerDown;
        if (this.pointerDown)
        {
            // The first press while only real-time messages are shown switches to the full history
            // and shows the panel. Later presses leave the list as it is.
            if (!isAllChatData)
            {
                showChatWindow(true);
                isAllChatData = true;
                chatList = chatDataList;
                scroll.RefreshList(chatList, 0);
            }
        }
        else
        {
            // Releasing restarts the 5 second hide timer, measured from the release.
            autoHideChatWindows();
        }
    }

    // 常用表达-发送表情
    private void HotWordValue(List<object> data)
    {
        //表情输入界面隐藏
        setEmojiWindow(false);
        //对应表情文本内容
        string msg = BeforeClassGame.Interaction.utils.EmojiUtils.parseEmojiIndexToContent((int)data[0]);
        //发送表情信息
        SendIrcChatUnityToNative(2, msg, GameConfig.stu_id);
        //用假数据显示发送的表情
        if (DebugConfig.isEditor())
        {
            // In the editor, the hot word is looped back as a fake type 2 message through the
            // normal receive path, so it shows up without the native side.
            ircmessage_sc_chat chat = new ircmessage_sc_chat();
            ircmessage_sc_chat_bean ircMessageScChatBean = new ircmessage_sc_chat_bean();
            ircMessageScChatBean.msg = msg;
            ircMessageScChatBean.chatType = 2;
            chat.sender = "t——";
            ircMessageScChatBean.stuId = GameConfig.stu_id.ToString();
            chat.messageInfo = ircMessageScChatBean;
            List<object> data1 = new List<object>();
            data1.Add(chat);
            IrcChatNativeToUnityValue(data1);
        }
    }

    /**
     * 接受反馈信息
     */
    public void IrcChatNativeToUnityValue(List<object> data)
    {
        // data[0] must be an ircmessage_sc_chat. Each message is added to both the history and the
        // real-time list before the shown list is chosen.
        ircmessage_sc_chat chat = (ircmessage_sc_chat)data[0];

        chatDataList.Add(chat);
        realTimeDataList.Add(chat);

        if (isAllChatData)
        {
            chatList = chatDataList;
        }
        else
        {
            chatList = realTimeDataList;
        }

        // Counted before the refresh decision; a full refresh leaves the count alone, and the next
        // Update clears it once the list is at the bottom.
        contentNum++;
        showChatWindow(true);

        // The list fully refreshes and shows its newest messages in three cases: short lists
        // under 5, when already at the bottom, or for the user's own message. Otherwise the item
        // is appended and the unread badge updates.
        if (chatList.Count < 5 || scroll.isScrollBottom() || GameConfig.stu_id.ToString().Equals(chat.messageInfo.stuId))
        {
            // RefreshList with 0 redraws the whole bound list; addItem below adds to it without
            // moving the view.
            scroll.RefreshList(chatList, 0);
        }
        else
        {
            scroll.addItem(chatList);
            if (!scroll.isScrollBottom())
            {
                if (contentNum > 0)
                {
                    // Caps the label: 120 unread shows "99+条新消息", 7 shows "7条新消息".
                    if (contentNum > 99)
                    {
                        numContent = "99+";
                    }
                    else
                    {
                        numContent = contentNum.ToString();
                    }

                    RemindNumBgNum.GetComponent<Text>().text = numContent + "条新消息";
                    // The badge shows only when the list itself is visible.
                    RemindNumBg.SetActive(!isClearScreen && isChatShow);
                }
                else
                {
                    RemindNumBg.SetActive(false);
                    contentNum = 0;
                }
            }
        }

        // Every message restarts the 5 second hide timer.
        autoHideChatWindows();
        if (GameConfig.stu_id.ToString().Equals(chat.messageInfo.stuId))
        {
            startClickCooldown();
        }
    }

    /**
     * 聊天区域自动消失处理
     */
    void autoHideChatWindows()
    {
        // Killing without completing drops the old callback, so only the latest timer can hide the
        // panel.
        if (scrollHide != null)
        {
            scrollHide.Kill(false);
        }

        scrollHide = DOTween.Sequence().SetDelay(5).AppendCallback(delegate()
        {
            if (!pointerDown)
            {
                showChatWindow(false);
            }
        });
    }

    /**
     * 展示还是隐藏聊天区域
     */
    void showChatWindow(bool isShow)
    {
        isChatShow = isShow;
        scroll.gameObject.SetActive(!isClearScreen && isChatShow);

        // Hiding resets the view to real-time mode: the real-time list is emptied, so the next
        // message starts a new short list, and the unread state is cleared.
        if (!isShow)
        {
            realTimeDataList.Clear();
            isAllChatData = false;
            RemindNumBg.SetActive(false);
            contentNum = 0;
        }
    }

    /**
     * 发送聊天　or　表情
     */
    private void SendIrcChatUnityToNative(int type, string msg, int stuId)
    {
        // One ChatReq is reused; its three fields are overwritten and serialized on each send.
        if (chatReq == null)
        {
            chatReq = new ChatReq();
        }

        chatReq.chatType = type;
        chatReq.msg = msg;
        chatReq.stuId = stuId;
        MonoSinglton<IRCManager>.Instance.SendMessage("app.sys.irc.chat", chatReq.SaveToString());

        // Only hot word sends (type 2) are logged here.
        if (type == 2)
        {
            //1：aac  2：hotword  3：录音文件
            LogLiveSnoEvent("hotword", "", msg, "", "");
        }
    }

    /**
     * 聊天点赞总控制
     */
    private void IrcClose_ChatValue(List<object> data)
    {
        ircmessage_sc_close_chat_bean ircMessageScCloseChatBean = (ircmessage_sc_close_chat_bean)data[0];
        if (ircMessageScCloseChatBean == null)
        {
            return;
        }

        // The type arrives as a string and is compared with the enum's int value as text. chatAll
        // sets open, chatWordAll sets disable, and other types change neither.
        if (((int)ICCloseType.chatAll).ToString().Equals(ircMessageScCloseChatBean.type))
        {
            open = ircMessageScCloseChatBean.open;
        }
        else if (((int)ICCloseType.chatWordAll).ToString().Equals(ircMessageScCloseChatBean.type))
        {
            disable = ircMessageScCloseChatBean.disable;
        }

        // Both flags are kept, so the buttons stay disabled while either close condition holds.
        InteractableChat(!open || disable);
    }

    private void InteractableChat(bool forbidden)
    {
        bottomEmoji.GetComponent<Button>().interactable = !forbidden;
        bottomtext.GetComponent<Button>().interactable = !forbidden;
        bottomAudio.GetComponent<Button>().interactable = !forbidden;
    }

    /*
     * 行为log录制
     */
    private void LogLiveSnoEvent(string logType, string ex = "", string value = "", string repeat = "", string type = "")
    {
        LogLiveData_cn logLiveData_cn = new LogLiveData_cn();
        LogLiveExtraData_cn logLiveExtraData_cn = new LogLiveExtraData_cn();
        logLiveExtraData_cn.value = value;
        logLiveExtraData_cn.repeat = repeat;
        logLiveExtraData_cn.type = type;

        // Every event logged here carries the same eventtype, sno and stable values; only logType,
        // ex and the extra fields change.
        logLiveData_cn.eventtype = "ClassShow";
        logLiveData_cn.sno = "199";
        logLiveData_cn.stable = "2";
        logLiveData_cn.logType = logType;
        logLiveData_cn.ex = ex;
        logLiveData_cn.extra = logLiveExtraData_cn;
        MonoSinglton<LogManager>.Instance.SendLiveSnoLog(logLiveData_cn);
    }

    //控制倒计时（表情输入与文本输入）
    void startClickCooldown()
    {
        // Restarting while a cooldown runs kills the old tween, so the full 3 seconds start again.
        forbiddenClick = true;
        countdownTime = 3;
        if (countdownTween != null)
        {
            countdownTween.Kill(false);
        }

        // Tweens the int from 3 to 1 over 3 seconds (the duration reads countdownTime before the
        // tween changes it), so the tip shows 3, 2, then 1 seconds. forbiddenClick clears only on
        // completion.
        countdownTween = DOTween.To(() => countdownTime, x => countdownTime = x, 0 + 1, countdownTime).OnUpdate(delegate()
        {
        }).OnComplete((() => { forbiddenClick = false; }));
    }
}
