/*
 * On start, this hides the top canvas, hands it to CharacterManager as the error panel, and loads
 * the dynamic map under this transform once the race-map request replies.
 */
using HotUpdate.UI.RaceThrough.DynamicMap.bean;
using UnityEngine;

public class RaceThrough3DController : MonoBehaviour
{
    public GameObject topCanvas;
    void Start()
    {
        topCanvas.SetActive(false);
        MonoSinglton<CharacterManager>.Instance.errorPanel = topCanvas;
        RaceTrougNet.RaceTroughMap_cs((sc) =>
        {
            DynamicMap.LoadResource(this.transform);
        });
    }
}
