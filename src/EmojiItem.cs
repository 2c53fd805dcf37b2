using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Emoji button. On click it broadcasts its index through SelectHotWord, and ChatController turns
/// that into a message.
/// </summary>
public class EmojiItem : MonoBehaviour
{
    public int index;

    // Start is called before the first frame update
    void Start()
    {
        transform.GetComponent<Button>().onClick.AddListener(delegate()
        {
            EventManager.instance.SendEvent(GameEvent.SelectHotWord, new List<object> { index });
        });
    }
}
