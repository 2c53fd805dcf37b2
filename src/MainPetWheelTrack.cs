/*
 * Passes each loop-scroll offset and direction to the upper and lower MainPetWheelItem, skipping
 * either one whose component Start did not find.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainPetWheelTrack : MonoBehaviour 
{
    [Header("WheelTrack")]
    public GameObject wheelTrackUp;
    public GameObject wheelTrackBottom;
    MainPetWheelItem upWheelItem;
    MainPetWheelItem downWheelItem;
    void Start()
    {
        upWheelItem = wheelTrackUp.GetComponent<MainPetWheelItem>();
        downWheelItem = wheelTrackBottom.GetComponent<MainPetWheelItem>();
    }

    public void UpdateLsScrollOffSet(float offset, bool forFront)
    {
        if (upWheelItem != null)
        {
            upWheelItem.UpdateLsScrollOffSet(offset, forFront);
        }
        if (downWheelItem != null)
        {
            downWheelItem.UpdateLsScrollOffSet(offset, forFront);
        }
    }
}
