/*
 * A button click hides the voice-recording guide panel and stores that the guide was seen.
 * RaceThrougnCacheTools keeps these first-time flags in PlayerPrefs. A missing key reads as 0, so
 * each "new" check returns true until its setter stores 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaceNewVoiceRecGuide : MonoBehaviour
{
    public Button button;
    // Start is called before the first frame update
    void Start()
    {
        //同意做语音评测
        button.onClick.AddListener(() =>
        {
            RaceVoiceNewGuideClick();
        });
    }

    private void RaceVoiceNewGuideClick()
    {
        // 隐藏引导
        CanvasMaskController.Instance.HideVoiceRecGuidePanel();
        // Stores 1, so RaceVoiceRecNewUserGuide returns false afterwards.
        RaceThrougnCacheTools.SetRaceVoiceRecUserGuide(true);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
public class RaceThrougnCacheTools
{
    public static bool RaceNewPlayer()
    {
        return PlayerPrefs.GetInt("isOldRacePlayUser") == 0;
    }

    public static void SetRacePlayerStatus(bool oldUser)
    {
        PlayerPrefs.SetInt("isOldRacePlayUser", oldUser ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static bool RaceVoiceRecNewUserGuide()
    {
        return PlayerPrefs.GetInt("isOldVoiceRecGuide") == 0;
    }

    public static void SetRaceVoiceRecUserGuide(bool oldUser)
    {
        PlayerPrefs.SetInt("isOldVoiceRecGuide", oldUser ? 1 : 0);
        PlayerPrefs.Save();
    }


    /// <summary>
    /// Caches one message id, tagged with the plan it belongs to.
    /// </summary>
    public static void SetRaceCacheMsgId(int msgId,int plan_id)
    {
        PlayerPrefs.SetInt("RaceCacheMsgId", msgId);
        PlayerPrefs.SetInt("RaceCachePlanId", plan_id);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns the cached id only for the same plan; any other plan resets the cache to that plan
    /// with id 0. For example, with plan 5 and id 42 stored, asking for 5 gives 42, while asking
    /// for 6 gives 0 and stores plan 6.
    /// </summary>
    public static int RaceCacheMsgId(int plan_id)
    {
        int cachePanId= PlayerPrefs.GetInt("RaceCachePlanId");
        if(cachePanId== plan_id)
        {
            return PlayerPrefs.GetInt("RaceCacheMsgId");
        }
        else
        {
          //如果没有对应计划的msgid,那么归零，更新
          PlayerPrefs.SetInt("RaceCachePlanId", plan_id);
          PlayerPrefs.SetInt("RaceCacheMsgId", 0);
          return  0 ;
        }
       
    }
}
