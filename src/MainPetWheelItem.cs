/*
 * Moves two rows of three track images with the loop scroll offset. The upper row follows the
 * offset and the lower row moves against it, and each row keeps left, center and right panels one
 * mainPetPreferredWidth apart. Every update also turns each Image under wheelContainer by 5
 * degrees in the scroll direction.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainPetWheelItem : MonoBehaviour
{
    List<Transform> wheelsList = new List<Transform>();
    [Header("BottomTrack")]
    public GameObject bottom_track_left;
    public GameObject bottom_track;
    public GameObject bottom_track_right;
    RectTransform transform_bottom;
    RectTransform transform_bottom_right;
    RectTransform transform_bottom_left;

    [Header("UpTrack")]
    public GameObject up_track_left;
    public GameObject up_track;
    public GameObject up_track_right;
    RectTransform transform_up;
    RectTransform transform_up_right;
    RectTransform transform_up_left;

    [Header("Wheels")]
    public GameObject wheelContainer;

    void Start()
    {
        foreach (Image img in wheelContainer.GetComponentsInChildren<Image>())
        {
            wheelsList.Add(img.GetComponent<Transform>());
        }

        transform_up = up_track.GetComponent<RectTransform>();
        transform_up_left = up_track_left.GetComponent<RectTransform>();
        transform_up_right = up_track_right.GetComponent<RectTransform>();

        transform_bottom = bottom_track.GetComponent<RectTransform>();
        transform_bottom_right = bottom_track_right.GetComponent<RectTransform>();
        transform_bottom_left = bottom_track_left.GetComponent<RectTransform>();
    }

    public void UpdateLsScrollOffSet(float offset, bool forFront)
    {
        // For a negative offset, whole widths are added back. With a width of 1000, an offset of
        // -2350 gives dirtyIndx 2 and an offset of -350, placing the upper panels at -1350, -350
        // and 650.
        int dirtyIndx =(int)(Mathf.Abs(offset) / BeforeCalssGameConfig.mainPetPreferredWidth);
        offset += dirtyIndx * BeforeCalssGameConfig.mainPetPreferredWidth;
        ChangeSetTransform(offset);
        int dir = forFront ? 1 : -1;
        foreach (Transform wheel in wheelsList)
        {
            wheel.Rotate(new Vector3(0, 0, 5 * dir));
        }
    }


    /// <summary>
    /// Only x changes on each panel, and the anchored y is kept. The lower row uses -offset, so it
    /// mirrors the upper one.
    /// </summary>
    void ChangeSetTransform(float offset)
    {
        Vector2 upXAxis = transform_up.anchoredPosition;
        upXAxis.x = offset;
        transform_up.anchoredPosition = upXAxis;

        Vector2 up_leftXAxis = transform_up_left.anchoredPosition;
        up_leftXAxis.x = -BeforeCalssGameConfig.mainPetPreferredWidth + offset;
        transform_up_left.anchoredPosition = up_leftXAxis;

        Vector2 up_rightXAxis = transform_up_right.anchoredPosition;
        up_rightXAxis.x = BeforeCalssGameConfig.mainPetPreferredWidth + offset;
        transform_up_right.anchoredPosition = up_rightXAxis;

        Vector2 bottomXAxis = transform_bottom.anchoredPosition;
        bottomXAxis.x = -offset;
        transform_bottom.anchoredPosition = bottomXAxis;

        Vector2 bottom__rXAxis = transform_bottom_right.anchoredPosition;
        bottom__rXAxis.x = BeforeCalssGameConfig.mainPetPreferredWidth + -offset;
        transform_bottom_right.anchoredPosition = bottom__rXAxis;

        Vector2 bottom_lXAxis = transform_bottom_left.anchoredPosition;
        bottom_lXAxis.x = -BeforeCalssGameConfig.mainPetPreferredWidth + -offset;
        transform_bottom_left.anchoredPosition = bottom_lXAxis;
    }
}
