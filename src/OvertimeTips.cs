using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Script of the "OvertimeTips" prefab: shows the host's online-time message; its button sends
/// GameEvent.CloseOvertimeTips, on which OnLineTimeManager closes the app.
/// </summary>
public class OvertimeTips : MonoBehaviour
{
    public Text tipsText;
    public Button sureBtn;

    private void Awake()
    {
        if (sureBtn != null)
        {
            sureBtn.onClick.AddListener(OnClickSure);
        }
    }

    private void getOvertimeTipsData(string message)
    {
        if (tipsText != null)
        {
            tipsText.text = message;
        }
    }

    private void OnClickSure()
    {
        EventManager.instance.SendEvent(GameEvent.CloseOvertimeTips);
    }
}
