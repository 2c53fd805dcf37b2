using UnityEngine;

/// <summary>
/// Script of the race guide "hand" prefab: its message bubble (a Text in its children) and the
/// animated hand.
/// </summary>
public class GuidTipsControl : MonoBehaviour
{
    public GameObject guidMesUp;
    public GameObject handObj;
}
