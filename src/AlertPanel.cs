/*
 * Fills a permission dialog from a PermissionBean and connects its buttons to the caller's
 * callbacks. In forced mode only the single force button is shown, and it reports true. Otherwise
 * the sure and cancel pair is shown: sure reports true and cancel calls the cancel action. Within
 * this class the bool callback is only ever invoked with true.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AlertPanel : MonoBehaviour
{
    public Text descriptionText;
    public Text sureText;
    public Text cancelText;
    public Button sureButton;
    public Button cancelButton;
    public Button forceSureButton;

    /// <summary>
    /// Each call replaces the buttons' earlier listeners, so refreshing the same panel again leaves
    /// only the latest callbacks.
    /// </summary>
    public void RefreshPermissionPanel(PermissionBean permissionBean, Action<bool> sureCallBack, Action cancleCallBack)
    {
        // A null description becomes an empty string, so text left from an earlier refresh is
        // cleared.
        descriptionText.text = permissionBean.description != null? permissionBean.description : "";
        // An empty sure or cancel label leaves the old text in place, so a reused panel can keep
        // an earlier bean's wording.
        if (!String.IsNullOrEmpty(permissionBean.sureContent))
        {
            sureText.text = permissionBean.sureContent;
        }

        if (!String.IsNullOrEmpty(permissionBean.cancelContent))
        {
            cancelText.text = permissionBean.cancelContent;
        }

        if (permissionBean.forcePermission)
        {
            sureButton.gameObject.SetActive(false);
            cancelButton.gameObject.SetActive(false);
            forceSureButton.gameObject.SetActive(true);
            forceSureButton.onClick.RemoveAllListeners();
            forceSureButton.onClick.AddListener(() =>
            {
                sureCallBack?.Invoke(true);
            });
            // Returning here skips the normal-mode setup, so sure and cancel keep whatever
            // listeners they already had.
            return;
        }
        
        sureButton.gameObject.SetActive(true);
        cancelButton.gameObject.SetActive(true);
        forceSureButton.gameObject.SetActive(false);
        sureButton.onClick.RemoveAllListeners();
        sureButton.onClick.AddListener(() =>
        {
            sureCallBack?.Invoke(true);
        });
        cancelButton.onClick.RemoveAllListeners();
        cancelButton.onClick.AddListener(() =>
        {
            cancleCallBack?.Invoke();
        });
    }
} 
