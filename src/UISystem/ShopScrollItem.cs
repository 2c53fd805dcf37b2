/*
 * Renders one shop list entry and handles its click, reading the selection from ShopPanel's static
 * state. A click updates that state, sends OnSelectShopItem so every item redraws its highlight,
 * and previews the item on the model. Status badges come from the in-use pet and the prop
 * backpack.
 */
namespace UISystem
{
    using HotUpdate.Tools;
    using HotUpdate.Utils;
    using Protocol;
    using StaticConfig;
    using System.Collections.Generic;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class ShopScrollItem : MonoBehaviour
    {
        public Text nameText;
        public GameObject nullName;
        public Image icon;
        public GameObject nullIcon;
        public GameObject selectedBg;
        public GameObject isNew;

        [Header("bottom text")]
        public GameObject inUse;
        public GameObject have;
        public TMP_Text price;
        public GameObject priceObj;

        private ShopLoopScrollData data;
        /// <summary>
        /// data must be set by RefreshShopItem before this is read.
        /// </summary>
        private bool isSelected => ShopPanel.IsSelected(data.conf.Id);

        private void RefreshSelected()
        {
            if (selectedBg != null)
            {
                selectedBg.SetActive(isSelected);
            }
        }

        /// <summary>
        /// Repeat clicks on the selected item do nothing. The null light clears the plate instead
        /// of creating equipment.
        /// </summary>
        void OnClick()
        {
            AudioManager.Instance.PlayCommonAudio("btn_click");
            if (isSelected)
            {
                return;
            }
            ShopPanel.RefreshSelected(data.conf.Id);
            EventManager.instance.SendEvent(GameEvent.OnSelectShopItem);
            if (ShopPanel.IsNullLight(data.conf.Id))
            {
                DebugLogger.LogError("切换成空灯牌");
                CharacterManager.Instance.SetEmptyLightPlate();
                return;
            }
            var conf = ResourcesConfCfg.GetData(data.conf.Id);
            if (conf == null)
            {
                return;
            }
            CharacterManager.Instance.CreateEquipment(conf);
        }

        /// <summary>
        /// The null-light entry shows placeholder name and icon and never a price. It counts as in
        /// use when the pet shows no plate. An item is owned if it is in the prop backpack or is
        /// the default stage. The have badge needs owned and not in use, and the price needs
        /// neither; for example, an unequipped default stage shows have, with no price.
        /// </summary>
        private void RefreshShopItem(ShopLoopScrollData data)
        {
            this.data = data;

            var isNullLight = ShopPanel.IsNullLight(data.conf.Id);

            nameText.gameObject.SetActive(!isNullLight);
            nullName.SetActive(isNullLight);
            if (!isNullLight)
            {
                nameText.text = data.conf.Name;
            }

            icon.gameObject.SetActive(!isNullLight);
            nullIcon.SetActive(isNullLight);
            if (isNullLight == false)
            {
                var iconUrl = PlayerData.Instance.GetPetEquipUrlWithEquipId(data.conf.Id, equipIconPath: true);
                // The icon loads asynchronously in a coroutine on this item.
                StartCoroutine(DownloadUtils.downloadImg(null, icon, data.conf.Id, iconUrl, "icon"));
            }

            var pb = PlayerData.Instance.GetInUsePet();
            if (pb != null)
            {
                var isNullSelectLight = false;
                if (isNullLight)
                {
                    var curShowLight = PlayerData.Instance.GetPetShowEquipIdWithPetId(pb.pet_id, (int)Unity_ResourcesType.LightPlate);
                    isNullSelectLight = curShowLight == 0;
                }
                var isInUse = PlayerData.Instance.isInPetBackPack(pb, data.conf.Id) | isNullSelectLight;
                var isOldStage = (data.conf.Id == GameConfig.defaultStageID);
                var isOwn = PlayerData.Instance.isInProBackPack(data.conf.Id) | isOldStage;

                inUse.SetActive(isInUse);
                have.SetActive(!isInUse & isOwn);

                if (isNullLight)
                {
                    priceObj.SetActive(false);
                }
                else
                {
                    priceObj.SetActive(!isInUse && !isOwn);
                    price.text = data.conf.Price.ToString();
                }
            }
            RefreshSelected();
        }

        void OnSelectedChanged(List<object> parameters)
        {
            RefreshSelected();
        }

        /// <summary>
        /// Subscribes here and unsubscribes in OnDestroy, so recycled items keep their highlight
        /// listener for their whole life.
        /// </summary>
        void Start()
        {
            EventManager.instance.AddEvent(GameEvent.OnSelectShopItem, OnSelectedChanged);
            GetComponent<Button>().onClick.AddListener(OnClick);
        }

        void OnDestroy()
        {
            EventManager.instance.RemoveEventFunc(GameEvent.OnSelectShopItem, OnSelectedChanged);
        }
    }
}
