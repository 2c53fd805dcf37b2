using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens the UI panels. Each panel is the prefab named after its PanelType, loaded from the
/// package and placed under canvas. Its PanelBase gets the arguments (SetPanelData) before its
/// Start runs. One panel per type is tracked; GetPanel returns null when that panel is not open.
/// RefreshBeforeClassPanel {PanelType, bool} opens (true) or closes (false) a panel.
/// </summary>
public class UIManager : MonoSinglton<UIManager>
{
    public enum PanelType
    {
        TopBarPanel,
        PetCultivatePanel,
        ShopPanel,
        EggPanel,
        PetTips,
        TipsPanel,
        PetBoxPanel,
        RaceGameEndToast,
    }

    /// <summary>
    /// The root UI canvas. When the scene does not set it, a canvas is made under this object.
    /// </summary>
    [SerializeField]
    private Canvas _canvas;

    private readonly Dictionary<PanelType, GameObject> panels = new Dictionary<PanelType, GameObject>();

    public Canvas canvas
    {
        get
        {
            if (_canvas == null)
            {
                var go = new GameObject("Canvas");
                go.transform.SetParent(transform, false);
                _canvas = go.AddComponent<Canvas>();
            }
            return _canvas;
        }
    }

    /// <summary>
    /// Opens the panel at once and returns it; an open panel of the same type is returned as it
    /// is. The panel's data list is {mode, data}.
    /// </summary>
    public GameObject OpenPanelSync(PanelType type, object mode = null, object data = null, Action<GameObject> cb = null)
    {
        var panel = GetPanel(type);
        if (panel == null)
        {
            var handle = GameConfig.package.LoadAssetSync<GameObject>(type.ToString());
            panel = CreatePanel(type, handle.AssetObject as GameObject, new List<object> { mode, data });
        }
        cb?.Invoke(panel);
        return panel;
    }

    /// <summary>
    /// Loads the panel asynchronously; cb gets it once it is made. data is handed to the panel as
    /// its data list.
    /// </summary>
    public void OpenPanel(PanelType type, List<object> data, Action<GameObject> cb = null)
    {
        var open = GetPanel(type);
        if (open != null)
        {
            cb?.Invoke(open);
            return;
        }
        GameConfig.package.LoadAssetAsync<GameObject>(type.ToString()).Completed += handle =>
        {
            // Another call may have opened it while this one was loading.
            var panel = GetPanel(type);
            if (panel == null)
            {
                panel = CreatePanel(type, handle.AssetObject as GameObject, data);
            }
            cb?.Invoke(panel);
        };
    }

    public GameObject GetPanel(PanelType type)
    {
        GameObject panel;
        if (panels.TryGetValue(type, out panel))
        {
            // A panel destroyed elsewhere (e.g. by GameManager) counts as closed.
            if (panel != null)
            {
                return panel;
            }
            panels.Remove(type);
        }
        return null;
    }

    public void ClosePanel(PanelType type)
    {
        var panel = GetPanel(type);
        panels.Remove(type);
        if (panel != null)
        {
            Destroy(panel);
        }
    }

    private GameObject CreatePanel(PanelType type, GameObject prefab, List<object> data)
    {
        if (prefab == null)
        {
            Debug.LogError("UIManager: no panel prefab " + type);
            return null;
        }
        var panel = Instantiate(prefab, canvas.transform);
        panel.name = type.ToString();
        var panelBase = panel.GetComponent<PanelBase>();
        if (panelBase != null)
        {
            panelBase.SetPanelData(data);
        }
        panels[type] = panel;
        return panel;
    }

    private void OnRefreshBeforeClassPanel(List<object> data)
    {
        if (data == null || data.Count < 2)
        {
            return;
        }
        var type = (PanelType)data[0];
        if ((bool)data[1])
        {
            OpenPanelSync(type);
        }
        else
        {
            ClosePanel(type);
        }
    }

    private void OnEnable()
    {
        EventManager.instance.AddEvent(GameEvent.RefreshBeforeClassPanel, OnRefreshBeforeClassPanel);
    }

    private void OnDisable()
    {
        EventManager.instance.RemoveEventFunc(GameEvent.RefreshBeforeClassPanel, OnRefreshBeforeClassPanel);
    }

    /// <summary>
    /// Also called by hand from NativeManager.ClearAll: closes every open panel.
    /// </summary>
    public void OnDestroy()
    {
        foreach (var panel in panels.Values)
        {
            if (panel != null)
            {
                Destroy(panel);
            }
        }
        panels.Clear();
    }
}
