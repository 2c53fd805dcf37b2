/*
 * Wires the buttons of a test panel to debug actions. Three buttons fake the start and end of a
 * voice answer area and a voice result review by sending events through EventManager. The others
 * reset a PlayerPrefs flag and close the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TestModePanel : MonoBehaviour
{
    public Button beginVoiceTest;
    public Button endVoiceTest;
    public Button closePanelTest;
    public Button newGuidResetBtn;
    public Button showVoiceResultBtn;
    
    // Start is called before the first frame update
    void Start()
    { 
        beginVoiceTest.onClick.AddListener(() =>
        {
            Debug.Log("beginVoiceTest");
            VoiceInteractEventData wakeUpData = new VoiceInteractEventData();
            wakeUpData.interactType = VoiceInteractType.VoiceInteractType_Answer;
            // The payload is a single VoiceInteractEventData in answer mode for page 1, wrapped in
            // the list form that EventManager listeners receive.
            wakeUpData.pageNum = 1;
            EventManager.instance.SendEvent(GameEvent.EnterAnswerAreaStart, new List<object>(){wakeUpData});
        });
        
        endVoiceTest.onClick.AddListener(() =>
        {
            Debug.Log("endVoiceTest");
            EventManager.instance.SendEvent(GameEvent.EnterAnswerAreaEnd, new List<object>(){});
        });
        
        closePanelTest.onClick.AddListener(() =>
        {
            Debug.Log("closePanelTest");
            // Destroys the whole panel object, not just the button.
            Destroy(this.gameObject);
        });
        
        newGuidResetBtn.onClick.AddListener(() =>
        {          
            Debug.Log("newGuidResetBtn");
            // Sets isOldRacePlayUser to 0 and saves at once, so the value is written to storage
            // without waiting for a later save.
            PlayerPrefs.SetInt("isOldRacePlayUser",0);
            PlayerPrefs.Save();
        });        
        
        showVoiceResultBtn.onClick.AddListener(() =>
        {
            Debug.Log("showVoiceResultBtn");
            VoiceInteractEventData resultData = new VoiceInteractEventData();
            resultData.interactType = VoiceInteractType.VoiceInteractType_ResultReView;
            resultData.pageNum = 1;
            EventManager.instance.SendEvent(GameEvent.VoiceInteractShow, new List<object>(){resultData});
        });      
    }
}
