/// <summary>
/// 发音评测交互数据
/// </summary>
public class VoiceInteractEventData
{
    /// <summary>
    /// Event payload naming which interaction kind fired and the page number it belongs to.
    /// </summary>
    public VoiceInteractType interactType;
    public int pageNum;
}
