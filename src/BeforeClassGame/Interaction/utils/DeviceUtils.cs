using UnityEngine;

namespace BeforeClassGame.Interaction.utils
{
    public class DeviceUtils
    {
        public static bool getMacOSX()
        {
#if (UNITY_IPHONE)
            return SystemInfo.operatingSystemFamily == OperatingSystemFamily.MacOSX;
#endif
            return false;
        }
    }
}
