/*
 * Switches the scene between Pet, Shop, Egg and other modes. It records the mode, has
 * CharacterManager set which objects are visible, moves the main camera, and keeps only the
 * current mode's panel alive. That panel is opened through UIManager when missing, and the other
 * panels are destroyed. Start opens the top bar asynchronously and enters Pet mode once it
 * arrives, and also starts online-time tracking with the server's play-limit result.
 */
using UnityEngine;

public class GameManager : MonoSinglton<GameManager>
{
    [Header("VirtualCamera")]
    public GameObject firstVirtualCamera;
    public GameObject secondVirtualCamera;

    [Header("Panel")]
    GameObject topBarPanel;
    public GameObject petCultivatePanel;
    public GameObject shopPanel;
    public GameObject eggPanel;

    public GameMode gameMode;
    /// <summary>
    /// Only the camera position changes. Shop uses the second camera's x and z with y 2.2, or 1.8
    /// on pads, and writes that y back into the second camera as well. Every other mode copies the
    /// first camera's position.
    /// </summary>
    private void SetSecondCamera(bool enable)
    {
        if (enable)
        {
            float cameraPosY = 2.2f;
            if (ScreenUtils.isPad())
            {
                cameraPosY = 1.8f;
            }

            secondVirtualCamera.transform.position = new Vector3(secondVirtualCamera.transform.position.x, cameraPosY, secondVirtualCamera.transform.position.z);
            Camera.main.transform.position = secondVirtualCamera.transform.position;
        }
        else
        {
            Camera.main.transform.position = firstVirtualCamera.transform.position;
        }
    }
    /// <summary>
    /// Each destroyed panel's field is set to null, so the next switch into that mode opens a fresh
    /// panel.
    /// </summary>
    public void SwitchGameMode(GameMode gameMode)
    {
        this.gameMode = gameMode;

        MonoSinglton<CharacterManager>.Instance.SwitchStageMode(gameMode);
        SetSecondCamera(gameMode == GameMode.Shop);
        if (gameMode == GameMode.Pet)
        {
            if (petCultivatePanel == null)
            {
                // OpenPanelSync returns the panel right away, so it can be shown within this same
                // call.
                petCultivatePanel = MonoSinglton<UIManager>.Instance.OpenPanelSync(UIManager.PanelType.PetCultivatePanel, null, null);
            }
            petCultivatePanel.SetActive(true);
            if (shopPanel != null)
            {
                Destroy(shopPanel);
                shopPanel = null;
            }
            if (eggPanel != null)
            {
                Destroy(eggPanel);
                eggPanel = null;
            }
        }
        else if (gameMode == GameMode.Shop)
        {
            if (petCultivatePanel != null)
            {
                Destroy(petCultivatePanel);
                petCultivatePanel = null;
            }
            if (shopPanel == null)
            {
                shopPanel = MonoSinglton<UIManager>.Instance.OpenPanelSync(UIManager.PanelType.ShopPanel, null, null);
            }
            shopPanel.SetActive(true);
            if (eggPanel != null)
            {
                Destroy(eggPanel);
                eggPanel = null;
            }
        }
        else if (gameMode == GameMode.Egg)
        {
            if (petCultivatePanel != null)
            {
                Destroy(petCultivatePanel);
                petCultivatePanel = null;
            }
            if (shopPanel != null)
            {
                Destroy(shopPanel);
                shopPanel = null;
            }
            if (eggPanel == null)
            {
                eggPanel = MonoSinglton<UIManager>.Instance.OpenPanelSync(UIManager.PanelType.EggPanel, null, null);
            }
            eggPanel.SetActive(true);
        }
        else
        {
            // Any mode other than the three destroys every panel.
            if (petCultivatePanel != null)
            {
                Destroy(petCultivatePanel);
                petCultivatePanel = null;
            }
            if (shopPanel != null)
            {
                Destroy(shopPanel);
                shopPanel = null;
            }
            if (eggPanel != null)
            {
                Destroy(eggPanel);
                eggPanel = null;
            }
        }
    }

    /// <summary>
    /// Needs topBarPanel to be set, so it runs only from the OpenPanel callback in Start.
    /// </summary>
    private void ResetToDefault()
    {
        topBarPanel.SetActive(true);
        SwitchGameMode(GameMode.Pet);
    }

    // Start is called before the first frame update
    private void Start()
    {
        // Pet mode is entered only after the top bar panel loads; until then gameMode keeps its
        // serialized value.
        MonoSinglton<UIManager>.Instance.OpenPanel(UIManager.PanelType.TopBarPanel, null, (obj) => { topBarPanel = obj; ResetToDefault(); gameMode = GameMode.Pet; });
        // Today's online time is counted against the server's play-time limit.
        PetCultivateNet.PlayDayLimit_cs(is_indulge => MonoSinglton<OnLineTimeManager>.Instance.StartStatistic(is_indulge, transform));
    }
}
