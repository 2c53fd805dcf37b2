/*
 * Wires the top-left quit button, clearing its earlier listeners first, to play a click sound and
 * send NativeManager a serialized quit message carrying the current scene name.
 */
using Protocol;
using UnityEngine;
using UnityEngine.UI;

public class SwitchBar : MonoBehaviour
{
    public Button topLeftQuit;

    private void Start()
    {
        topLeftQuit.onClick.RemoveAllListeners();
        topLeftQuit.onClick.AddListener(OnClickTopLeftQuit);
    }

    private void OnClickTopLeftQuit() {
        MonoSinglton<AudioManager>.Instance.PlayCommonAudio("btn_click");
        var msg = new unityToNative_QuitGame
        {
            type = 2,
            //0 class，1 preClass 2 dogtail
            closeType = 1,
            sceneTag = GameConfig.scene_name,
        };
        NativeManager.QuitGame(msg.SaveToString());
    }
}
