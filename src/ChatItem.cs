/*
 * Fills one chat row from an ircmessage_sc_chat. It shows a role icon chosen by the sender's first
 * letter, colours and renames the local student's own messages, and replaces hot word text with an
 * emoji sprite. It then enables a width cap only for long text.
 */
using System;
using System.Collections.Generic;
using Protocol;
using UnityEngine;
using UnityEngine.UI;

public class ChatItem : MonoBehaviour
{
    public GameObject Root;
    public GameObject Role;
    public GameObject Content;
    private Text contentText;
    public GameObject Emoji;
    public List<Sprite> RoleSprites;
    public List<Sprite> EmojisSprites;
    LayoutElement layoutElement;

    public void RefreshChatScrollItem(ircmessage_sc_chat scChat)
    {
        // The row stays hidden while it is filled and shows only at the end; a null message or
        // null messageInfo destroys the row instead.
        Root.SetActive(false);
        if (scChat == null)
        {
            Destroy(this.transform.gameObject);
            return;
        }

        var scChatMessageInfo = scChat.messageInfo;
        if (scChatMessageInfo == null)
        {
            Destroy(this.transform.gameObject);
            return;
        }

        string tabformat = "";
        // 设置角色
        if (!string.IsNullOrEmpty(scChat.sender))
        {
            // Senders starting with "t" or "f" get RoleSprites[1] and those starting with "v" get
            // RoleSprites[0], so the list needs two sprites; any other sender has no icon.
            if (scChat.sender.StartsWith("t") || scChat.sender.StartsWith("f"))
            {
                Role.GetComponent<Image>().sprite = RoleSprites[1];
                Role.SetActive(true);
                // Seven non-breaking spaces pad the text only when a role icon shows; unlike
                // normal spaces they do not give the line a break point.
                tabformat = "\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0";
            }
            else if (scChat.sender.StartsWith("v"))
            {
                Role.GetComponent<Image>().sprite = RoleSprites[0];
                Role.SetActive(true);
                tabformat = "\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0";
            }
            else
            {
                Role.SetActive(false);
            }
        }
        else
        {
            Role.SetActive(false);
        }

        if (contentText == null)
        {
            contentText = Content.GetComponent<Text>();
        }

        // Own messages are yellow (FFE990) and the name is set to "我" on the shared message
        // object, so the next refresh finds it already renamed.
        if (!string.IsNullOrEmpty(scChatMessageInfo.stuId) &&
            GameConfig.stu_id.ToString().Equals(scChatMessageInfo.stuId))
        {
            contentText.color = ColorUtils.HexToColor("FFE990");
            scChatMessageInfo.name = "我";
        }
        else
        {
            contentText.color = ColorUtils.HexToColor("FFFFFF");
        }

        string name = "";
        if (!string.IsNullOrEmpty(scChatMessageInfo.name))
        {
            name = scChatMessageInfo.name;
        }

        string content = "";
        if (!string.IsNullOrEmpty(scChatMessageInfo.msg))
        {
            content = scChatMessageInfo.msg;
        }

        // 1:聊天 2:表情 
        if (scChatMessageInfo.chatType != 2)
        {
            // Only chatType 2 can show an emoji; any other type hides it.
            Emoji.SetActive(false);
        }
        else
        {
            if (!string.IsNullOrEmpty(scChatMessageInfo.msg))
            {
                Emoji.SetActive(true);
                // The message text is mapped back to an emoji index, so EmojisSprites must cover
                // every index the mapping can return.
                Emoji.GetComponent<Image>().sprite = EmojisSprites[BeforeClassGame.Interaction.utils.EmojiUtils
                    .parseEmojiContentToIndex(scChatMessageInfo.msg)];
                // An emoji row keeps only its padding and name, for example "name:", with the
                // picture carrying the content.
                content = "";
            }
        }

        string message = tabformat + name + ":" + content;
        contentText.text = message;
        if (layoutElement == null)
        {
            layoutElement = contentText.GetComponent<LayoutElement>();
        }

        // The LayoutElement is enabled only once the text's preferred width reaches 662. A 500
        // wide line leaves it disabled, a 700 wide one enables it.
        layoutElement.enabled = contentText.preferredWidth >= 662;
        if (!string.IsNullOrEmpty(message))
        {
            Root.SetActive(true);
        }
    }
}
