/*
 * Drives a chat input popup that takes either typed text or speech-to-text and sends it as one
 * chat message. The caller invokes getChatPcInputData, which resolves child objects, wires
 * listeners and picks text or voice mode; the other members rely on the references it sets. In
 * voice mode NativeManager.OpenPcSttMessage returns JSON results that fill the voice field until a
 * final result moves the text into the editable text panel. Sending, by the Send button or Return,
 * serializes a ChatReq to IRCManager and destroys the popup. The close controls and the
 * ClearAllResource event also destroy it.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using BeforeClassGame.Interaction;
using Spine.Unity;
using BeforeClassGame.Interaction.bean;
using System;
using Protocol;

namespace BeforeClassGame.Interaction
{
    public class ChatPcInput : MonoBehaviour
    {
        private GameObject ClearScreeen;

        /// <summary>
        /// Text panel holding Cancel, Reset, Send and the text field; shown in text mode and again
        /// after speech recognition ends.
        /// </summary>
        private GameObject TextRoot;

        private GameObject TextRootCancel;
        private GameObject TextRootReset;
        private GameObject TextRootSend;
        private GameObject TextRootSendText;
        private GameObject TextRootInputSize;
        private GameObject TextRootInput;
        private InputField TextRootInputField;

        /// <summary>
        /// Voice panel shown while speech is being recognized; VoiceEffect carries the Spine
        /// animation started on the first successful result.
        /// </summary>
        private GameObject VoiceIng;
        private GameObject VoiceIngContent;
        private GameObject VoiceEffect;
        private InputField VoiceIngContentField;
        private GameObject VoiceIngSize;

        /// <summary>
        /// Send button sprites: index 0 for the enabled look and index 1 for the disabled look, so
        /// the list needs at least two entries.
        /// </summary>
        public List<Sprite> btnStatus;

        /// <summary>
        /// Applied as the character limit of both input fields; the counter labels print a literal
        /// /40 instead of reading this value.
        /// </summary>
        private int Max_Input_Value = 40;
        /// <summary>
        /// Mirrors the text field through its value-changed listener and is the message that gets
        /// sent.
        /// </summary>
        private string TextRootContent;
        private string VoiceIngText;

        /// <summary>
        /// Reused for every send; created on first use.
        /// </summary>
        private ChatReq chatReq;
        private PcSttResp pcSttResp;

        /// <summary>
        /// Holds the latest recognized text; each result replaces it rather than appending.
        /// </summary>
        private StringBuilder audioContent;

        /// <summary>
        /// Mirrors the Send button's interactable state so the Return key follows the same rule as
        /// the button.
        /// </summary>
        private bool isUsable;
        private bool isTextRootShow;
        /// <summary>
        /// Counts Reset presses in this popup and is logged with each final recognition result.
        /// </summary>
        private int repeatAudioNum;
        /// <summary>
        /// Lets the InputBox log fire once per showing of the text panel; StartAudio clears it so a
        /// retry can log again.
        /// </summary>
        private bool isUploadSnoInputBox = false;
        /// <summary>
        /// True once the idle animation has been started for the current recording; cleared on a
        /// final result or an error.
        /// </summary>
        private bool firstEffect = false;

        /// <summary>
        /// Finds each child by path once and keeps it, while the InputField components and their
        /// limits are re-read on every call and a new text buffer replaces any earlier one.
        /// Transform.Find returns null for a missing path, so a renamed child makes the .gameObject
        /// access throw.
        /// </summary>
        private void InitView()
        {
            if (ClearScreeen == null)
            {
                ClearScreeen = transform.Find("ClearScreen").gameObject;
            }

            if (TextRoot == null)
            {
                TextRoot = transform.Find("TextRoot").gameObject;
            }
            if (TextRootCancel == null)
            {
                TextRootCancel = transform.Find("TextRoot/Cancel").gameObject;
            }
            if (TextRootReset == null)
            {
                TextRootReset = transform.Find("TextRoot/Reset").gameObject;
            }
            if (TextRootSend == null)
            {
                TextRootSend = transform.Find("TextRoot/Send").gameObject;
            }
            if (TextRootSendText == null)
            {
                TextRootSendText = transform.Find("TextRoot/Send/Text").gameObject;
            }
            if (TextRootInput == null)
            {
                TextRootInput = transform.Find("TextRoot/Content").gameObject;
            }
            TextRootInputField = TextRootInput.GetComponent<InputField>();
            TextRootInputField.characterLimit = Max_Input_Value;
            if (TextRootInputSize == null)
            {
                TextRootInputSize = transform.Find("TextRoot/Content/Size").gameObject;
            }

            if (VoiceIng == null)
            {
                VoiceIng = transform.Find("VoiceIng").gameObject;
            }
            if (VoiceEffect == null)
            {
                VoiceEffect = transform.Find("VoiceIng/EffectUI/VoiceEffect").gameObject;
            }
            if (VoiceIngContent == null)
            {
                VoiceIngContent = transform.Find("VoiceIng/Content").gameObject;
            }
            VoiceIngContentField = VoiceIngContent.GetComponent<InputField>();
            VoiceIngContentField.characterLimit = Max_Input_Value;
            if (VoiceIngSize == null)
            {
                VoiceIngSize = transform.Find("VoiceIng/Size").gameObject;
            }


            audioContent = new StringBuilder();
        }

        /// <summary>
        /// Runs only while the main scene is active. Return sends only when the text panel is up
        /// and the content is non-empty; the focus check polls the event system each frame until
        /// the text field is selected, then logs once.
        /// </summary>
        private void Update()
        {
            if (!GameConfig.mainscene_active) { return; }
            if (isTextRootShow && isUsable && Input.GetKeyDown(KeyCode.Return))
            {
                SendIrcChatUnityToNative(0, TextRootContent, GameConfig.stu_id);
            }
            if (TextRootInputField != null && !isUploadSnoInputBox)
            {
                GameObject selectObject = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
                if (selectObject == TextRootInputField.gameObject)
                {
                    LogLiveSnoEvent("InputBox");
                    isUploadSnoInputBox = true;
                }
            }
        }

        /// <summary>
        /// Registers all button and field listeners; must follow InitView because it uses the
        /// references found there.
        /// </summary>
        private void InitListener()
        {
            //点击空白，直接关闭
            ClearScreeen.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                Destroy(transform.gameObject);
            });
            //取消按钮
            TextRootCancel.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                Destroy(transform.gameObject);
            });
            //重试按钮
            TextRootReset.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                // Counts the retry before restarting capture, so the InputMic log of the new
                // attempt carries the updated number.
                repeatAudioNum += 1;
                StartAudio();
            });
            //文本输入框的值改变监听
            TextRootInputField.onValueChanged.AddListener((newValue) =>
            {
                TextRootContent = newValue;
                // An empty value disables Send; any other value enables it and refreshes the
                // counter.
                if (string.IsNullOrEmpty(TextRootContent))
                {
                    getTextRootButtonStatus(false, "");

                }
                else
                {
                    getTextRootButtonStatus(true, TextRootContent);
                }
            });

            //语音转写输入框值改变监听
            VoiceIngContentField.onValueChanged.AddListener((newValue) =>
            {
                VoiceIngText = newValue;
                // Counter for the voice field, e.g. 12 recognized characters show (12/40).
                VoiceIngSize.GetComponent<Text>().text = "(" + VoiceIngText.Length + "/40)";
            });

            TextRootSend.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                // Only this button path logs sendMessage; the Return key in Update sends without
                // it.
                LogLiveSnoEvent("sendMessage", "", TextRootContent);
                SendIrcChatUnityToNative(0, TextRootContent, GameConfig.stu_id);
            });
        }

        /// <summary>
        /// Writes the content back to the text field, updates the counter and switches Send between
        /// its two looks. Example: "hi" gives (2/40), sprite 0, a white label and an interactable
        /// button; an empty string gives (0/40), sprite 1, a grey label and a disabled button.
        /// </summary>
        private void getTextRootButtonStatus(bool isUsable, string content)
        {
            TextRootInputField.text = content;
            TextRootInputSize.GetComponent<Text>().text = "(" + content.Length + "/40)";
            // The parameter shadows the field, hence the this prefix.
            this.isUsable = isUsable;
            if (this.isUsable)
            {
                TextRootSend.GetComponent<Image>().sprite = btnStatus[0];
                TextRootSend.GetComponent<Button>().interactable = true;
                TextRootSendText.GetComponent<Text>().color = ColorUtils.HexToColor("FFFFFF");
            }
            else
            {
                TextRootSend.GetComponent<Image>().sprite = btnStatus[1];
                TextRootSendText.GetComponent<Text>().color = ColorUtils.HexToColor("999999");
                TextRootSend.GetComponent<Button>().interactable = false;
            }
        }

        /// <summary>
        /// Fills the reused request, serializes it with JsonUtility and hands it to IRCManager on
        /// the app.sys.irc.chat channel.
        /// </summary>
        private void SendIrcChatUnityToNative(int type, string msg, int stuId)
        {
            if (chatReq == null)
            {
                chatReq = new ChatReq();
            }
            chatReq.chatType = type;
            chatReq.msg = msg;
            chatReq.stuId = stuId;
            MonoSinglton<IRCManager>.Instance.SendMessage("app.sys.irc.chat", chatReq.SaveToString());
            // 发送送话提示模拟
            if (DebugConfig.isEditor())
            {
                // In the editor a fake incoming chat is raised through IrcChatNativeToUnity so the
                // display side can be exercised without native code.
                var sc = new ircmessage_sc_chat();
                var scInfo = new ircmessage_sc_chat_bean();
                scInfo.msg = msg;
                scInfo.chatType = type;
                var senderPrefix = "";
                // Range(0, 2) with ints returns 0 or 1, so about half of the fake messages get the
                // t prefix.
                if (UnityEngine.Random.Range(0, 2) == 0) senderPrefix = "t";
                sc.sender = senderPrefix + "——";
                scInfo.stuId = stuId.ToString() ?? "";
                sc.messageInfo = scInfo;
                EventManager.instance.SendEvent(GameEvent.IrcChatNativeToUnity, new List<object>
                {
                    sc
                });
            }
            // Every send closes the popup, whether or not the editor echo ran.
            Destroy(transform.gameObject);
        }

        /// <summary>
        /// 获取文本和语音输入框的数据,1是文本，2是语音
        /// </summary>
        public void getChatPcInputData(int type)
        {
            // InitView must come first, since InitListener and both branches use the references it
            // resolves.
            InitView();
            InitListener();
            // Any value other than 1 takes the voice path.
            if (type == 1)
            {
                TextRoot.SetActive(true);
                isTextRootShow = true;
                VoiceIng.SetActive(false);

                // Reset is hidden in typed mode because there is no recording to retry.
                TextRootReset.SetActive(false);
                // Starts with an empty field and Send disabled.
                this.getTextRootButtonStatus(false, "");
            }
            else
            {
                StartAudio();
            }
        }

        /// <summary>
        /// Clears the buffer, the voice field and the focus-log flag, shows the voice panel and
        /// opens native speech recognition; the callback handles both interim and final results.
        /// </summary>
        private void StartAudio()
        {
            audioContent.Clear();
            VoiceIngContentField.text = "";
            TextRoot.SetActive(false);
            isUploadSnoInputBox = false;
            isTextRootShow = false;

            VoiceIng.SetActive(true);
            NativeManager.OpenPcSttMessage("", (sc) =>
            {
                // Results that arrive after the popup was closed are dropped.
                if (this == null)
                {
                    return;
                }
                // An empty error marks success; updating tells an interim result from the final
                // one.
                pcSttResp = PcSttResp.CreateFromJSON(sc);
                if (string.IsNullOrEmpty(pcSttResp.error))
                {
                    if (!firstEffect)
                    {
                        // Starts the looping idle animation on track 0 once per recording, at the
                        // first successful result.
                        VoiceEffect.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "idle", true);
                        firstEffect = true;
                    }
                    if (pcSttResp.updating)
                    {
                        // Interim results replace the shown text rather than adding to it.
                        audioContent.Clear();
                        audioContent.Append(pcSttResp.updateText);
                        VoiceIngContentField.text = audioContent.ToString();
                    }
                    else
                    {
                        // Final result: back to the text panel with Reset visible, so the user can
                        // edit, send or record again.
                        TextRoot.SetActive(true);
                        isTextRootShow = true;
                        VoiceIng.SetActive(false);
                        TextRootReset.SetActive(true);
                        audioContent.Clear();
                        audioContent.Append(pcSttResp.updateText);
                        // Setting text fires the field's value-changed listener, which enables
                        // Send when the result is non-empty.
                        TextRootInputField.text = audioContent.ToString();
                        firstEffect = false;
                        LogLiveSnoEvent("InputMic", "", audioContent.ToString(), repeatAudioNum.ToString());
                    }
                }
                else
                {
                    // On error the text panel comes back empty, so Send ends disabled, and a tip
                    // shows for one second.
                    TextRoot.SetActive(true);
                    isTextRootShow = true;
                    VoiceIng.SetActive(false);
                    TextRootReset.SetActive(true);
                    audioContent.Clear();
                    TextRootInputField.text = audioContent.ToString();
                    TipsPanel.Instance.ShowTips("语音识别异常", 1.0f);
                    firstEffect = false;
                }
            });
        }

        private void OnEnable()
        {
            // Listens for ClearAllResource only while enabled; the handler destroys the popup.
            EventManager.instance.AddEvent(GameEvent.ClearAllResource, ClearAllResourceValue);
        }
        private void OnDisable()
        {
            EventManager.instance.RemoveEventFunc(GameEvent.ClearAllResource, ClearAllResourceValue);
        }
        private void ClearAllResourceValue(List<object> data)
        {
            if (transform != null) { Destroy(transform.gameObject); }
        }

        /// <summary>
        /// Builds a live log record from fixed event constants and the caller's type and extra
        /// fields. Callers pass InputBox on first focus, sendMessage with the text, and InputMic
        /// with the final text and retry count.
        /// </summary>
        private void LogLiveSnoEvent(string logType, string ex = "", string value = "", string repeat = "", string type = "")
        {
            var logLiveData_ = new LogLiveData_cn();
            var logLiveExtra_ = new LogLiveExtraData_cn();
            logLiveExtra_.value = value;
            logLiveExtra_.repeat = repeat;
            logLiveExtra_.type = type;

            logLiveData_.eventtype = "ClassShow";
            logLiveData_.sno = "199";
            logLiveData_.stable = "2";
            logLiveData_.logType = logType;
            logLiveData_.ex = ex;
            logLiveData_.extra = logLiveExtra_;
            MonoSinglton<LogManager>.Instance.SendLiveSnoLog(logLiveData_);
        }
    }
}
