/*
 * Shows a new-user guide over the race. showNewGuide turns on the mask, loads the RaceGuide prefab
 * synchronously from the package, spawns it under this object and starts its guide; hideNewGuide
 * turns the mask off, destroys the instance and releases the load handle.
 */
using UnityEngine;
using YooAsset;

public class RaceNewGuideController : MonoBehaviour
{
    public GameObject rectMask;
    private GameObject raceGuide;
    private AssetOperationHandle handler;
    private void Start()
    {
        
    }

    private void OnDisable()
    {
        
    }

    public void showNewGuide()
    {
        rectMask.SetActive(true);
        handler = GameConfig.package.LoadAssetSync<GameObject>("RaceGuide");
        if (handler != null && handler.AssetObject != null)
        {
            raceGuide = handler.InstantiateSync(transform);
            
            RaceNewUserGuide raceNewUserGuide = raceGuide.GetComponent<RaceNewUserGuide>();
            if (raceNewUserGuide != null)
            {
                raceNewUserGuide.showNewGuide();
            }
        }
    }

    public void hideNewGuide()
    {
        if (rectMask != null)
        {
            rectMask.SetActive(false);
        }
        if (raceGuide != null)
        {
            Destroy(raceGuide);
        }
        if (handler != null)
        {
            // The handle is released only after the instance is destroyed; clearing it afterwards
            // lets hideNewGuide run again without a second release.
            handler.Release();
            handler = null;
        }
    }
    
}
