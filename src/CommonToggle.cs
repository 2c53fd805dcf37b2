/*
 * Wraps a Toggle on the same object and mirrors its state onto two lists of objects: onSelected is
 * shown when the toggle is on and onNotSelected when it is off. User changes go through
 * OnValueChanged, which plays a click sound, swaps the lists and passes the new value to
 * onValueChanged. ResetDefaultState sets the same visuals without the sound or callback. It also
 * applies interactable, dimming the text and image to 0.4 alpha when disabled.
 */
using System;
using System.Collections.Generic;
using HotUpdate.Tools;
using StaticConfig;
using UnityEngine;
using UnityEngine.UI;

public class CommonToggle : MonoBehaviour
{
    public Image image;
    public List<GameObject> onSelected = new List<GameObject>();
    public List<GameObject> onNotSelected = new List<GameObject>();

    public Action<bool> onValueChanged;

    private Toggle _toggle;

    private ResourcesConfCfg confCfg;
    
    /// <summary>
    /// Looked up lazily, so isOn and isInteraction work even before Start. A missing Toggle is
    /// logged on every access, because the null result is not cached.
    /// </summary>
    private Toggle toggle
    {
        get
        {
            if (_toggle == null)
            {
                _toggle = GetComponent<Toggle>();
                if (_toggle == null)
                {
                    DebugLogger.LogError(this.name + " Toggle is null");
                }
            }
            return _toggle;
        }
    }

    /// <summary>
    /// Setting isOn on the Toggle fires its onValueChanged when the value changes. Once Start has
    /// added the listener, this also plays the sound and runs the callback.
    /// </summary>
    public bool isOn
    {
        get { return toggle.isOn; }
        set { toggle.isOn = value; }
    }

    public bool isInteraction
    {
        get { return toggle.interactable; }
        set { toggle.interactable = value; }
    }

    public void ResetData(ResourcesConfCfg confCfg)
    {
        this.confCfg = confCfg;
    }
    // 重置ui状态
    public void ResetDefaultState(bool isSelected,bool interactable)
    {
        for (int i = 0; i < onSelected.Count; i++)
        {
            if (onSelected[i] != null)
            {
                onSelected[i].SetActive(isSelected);
            }
        }
        
        for (int i = 0; i < onNotSelected.Count; i++)
        {
            if (onNotSelected[i] != null)
            {
                onNotSelected[i].SetActive(!isSelected);
            }
        }

        toggle.interactable = interactable;
        
        changeInteractableStatus(interactable);
    }

    private void changeInteractableStatus(bool interactable)
    {
        // 遍历onNotSelected
        for (int i = 0; i < onNotSelected.Count; i++)
        {
            // 文字特殊处理
            if (onNotSelected[i] != null)
            {
                GameObject obj = onNotSelected[i];
                Color curColor = new Color(1f,1f,1f,1f);
                if (!interactable)
                {
                    curColor = new Color(1f,1f,1f,0.4f);
                }
                // Only the second entry of onNotSelected has its text color changed, and it must
                // carry a TextMeshProUGUI. The color is reset to full white, overwriting any tint.
                if (i == 1)
                {
                    obj.GetComponent<TMPro.TextMeshProUGUI>().color = curColor;
                }
            }
        }

        if (image != null)
        {
            float opacity = 1f;
            if (!interactable)
            {
                opacity = 0.4f;
            }
            // Only alpha changes; the rgb values are kept from the image's current color.
            var tmColor = image.GetComponent<Image>().color;
            Color curColor = new Color(tmColor.r, tmColor.g, tmColor.b, opacity);
            image.GetComponent<Image>().color = curColor;
        }
    }

    private void OnValueChanged(bool isSelected)
    {
        MonoSinglton<AudioManager>.Instance.PlayCommonAudio("btn_click");
        for (int i = 0; i < onSelected.Count; i++)
        {
            if (onSelected[i] != null)
            {
                onSelected[i].SetActive(isSelected);
            }
        }
        for (int i = 0; i < onNotSelected.Count; i++)
        {
            if (onNotSelected[i] != null)
            {
                onNotSelected[i].SetActive(!isSelected);
            }
        }

        onValueChanged?.Invoke(isSelected);
    }

    // Use this for initialization
    void Start () {
        toggle.onValueChanged.AddListener(this.OnValueChanged);
    }
}
