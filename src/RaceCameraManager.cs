/*
 * Moves the main camera vertically with the player while a race is running. Start puts the camera
 * at the follow start height and takes the target from RaceGameManager. LateUpdate runs after the
 * frame's movement and eases the camera's y toward the player's while the player is between the
 * start and stop heights.
 */
using UnityEngine;

public class RaceCameraManager : MonoBehaviour
{
    public static RaceCameraManager instance;

    private Camera cam;

    public Transform targetTransform;

    private Vector3 camPosition;

    private float smoothSpeed = 20;
    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        cam = Camera.main;
        cam.transform.position = new Vector3(0, RaceConfigManager.CameraFollowStartPos, -100);
        if (RaceGameManager._instance.player)
        {
            targetTransform = RaceGameManager._instance.player.transform;
        }
    }

    private void LateUpdate()
    {
        if (!RaceGameManager._instance.gameStart || RaceGameManager._instance.gameStop)
        {
            return;
        }

        if (targetTransform && targetTransform.localPosition.y > RaceConfigManager.CameraFollowStartPos && targetTransform.localPosition.y <= RaceConfigManager.CameraFollowOffPos)
        {
            camPosition = cam.transform.localPosition;
            camPosition.y = targetTransform.localPosition.y;
            // The Lerp factor deltaTime × 20 closes that fraction of the gap each frame; at 60 fps
            // that is about a third.
            cam.transform.localPosition = Vector3.Lerp(cam.transform.localPosition, camPosition, Time.deltaTime * smoothSpeed);
        }
    }

   
}
