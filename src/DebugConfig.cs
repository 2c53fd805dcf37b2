/// <summary>
/// Debug and editor checks, both fixed to return false.
/// </summary>
public class DebugConfig
{
    public static bool isDebug()
    {
        return false;
    }

    public static bool isEditor()
    {
        return false;
    }
}
