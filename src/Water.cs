/*
 * Each LateUpdate while the race has started and not stopped, sets this object's world y to the
 * main camera's local y and keeps x and z.
 */
using UnityEngine;

public class Water : MonoBehaviour
{
    private void LateUpdate()
    {
        if(!RaceGameManager._instance.gameStart || RaceGameManager._instance.gameStop)
        {
            return;
        }
        // The camera's local y is written as a world y, so the two match only when the camera's
        // parent adds no offset.
        transform.position = new Vector3(transform.position.x, Camera.main.transform.localPosition.y, transform.position.z);
    }
}
