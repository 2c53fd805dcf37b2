/*
 * Turns left mouse clicks into taps. A ray from the main camera is cast against the configured
 * layers. A hit object carrying an InteractionController is tapped; otherwise an object tagged Egg
 * raises the TapEgg event.
 */
using HotUpdate.Tools;
using UnityEngine;
using SpineController;

public class InteractionManager : MonoSinglton<InteractionManager>
{

    public LayerMask layer;
    private Camera mainCamera;
    private Ray ray;
    private RaycastHit hit;

    private void Start()
    {
        // Cached once, so Update relies on a main camera existing when this component starts.
        mainCamera = Camera.main;
    }
    
    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            ray = mainCamera.ScreenPointToRay(Input.mousePosition);
            // 敲击精灵和敲击蛋都写在这里
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, layer.value))
            {
                GameObject hitObject = hit.collider.gameObject;
                //点击精灵的话
                InteractionController controller = hitObject.GetComponentInChildren<InteractionController>();
                if (controller != null)
                {
                    controller.TapCharacter(false);
                    return;
                }
                else if (hitObject.CompareTag("Egg"))
                {
                    EventManager.instance.SendEvent(GameEvent.TapEgg, null);

                }
            }
        }
    }   
    public void OnDestroy()
    {
        Instance = null;
    }
}
