using UnityEngine;

namespace HotUpdate.UI.RaceThrough
{
    // 相机自适应
    public class CameraManager : MonoBehaviour
    {
        void Start()
        {
            float cameraHight = 5.4f;
            // 1.7777778 is 16:9; at this ratio or wider, height stays fixed at 5.4.
            if ((float)Screen.width / Screen.height >= 1.7777778f)
            {
                Camera.main.orthographicSize = cameraHight;
            }
            else
            {
                // Narrower screens scale with pixel height, e.g. 1080 px -> 5.4, 1536 px -> 7.68.
                Camera.main.orthographicSize = Screen.height / 200f;
            }
        }
    }
}
