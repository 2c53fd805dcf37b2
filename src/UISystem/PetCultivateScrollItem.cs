/*
 * Displays one slot of the pet-incubator scroll list: it takes a PetCultivateLoopScrollData, shows
 * the icon or an empty slot, and toggles the selected, in-use and new badges. The selection itself
 * is read from PetCultivatePanel.IsSelectedGrade, not kept by the item. A click broadcasts
 * OnSelectPetCultivateScrollItem, and every item registered in Start answers that event by
 * recomputing its own state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UISystem
{
    /// <summary>
    /// 培养宠物-孵化器-小图标
    /// </summary>
    public class PetCultivateScrollItem: MonoBehaviour
    {
        /// <summary>
        /// 保存实际数据
        /// </summary>
        PetCultivateLoopScrollData data;

        /// <summary>
        /// 物品按钮
        /// </summary>
        public Button btn;

        /// <summary>
        /// 物品图标
        /// </summary>
        public Image icon;

        /// <summary>
        /// 待孵化
        /// </summary>
        public GameObject Egg_Idle;
        /// <summary>
        /// 孵化中
        /// </summary>
        public GameObject Egg_In_progress;
        /// <summary>
        /// 使用中
        /// </summary>
        public GameObject InUse;
        /// <summary>
        /// 新
        /// </summary>
        public GameObject New;
        /// <summary>
        /// 选中
        /// </summary>
        public GameObject Selected;

        /// <summary>
        /// 是否在使用中
        /// </summary>
        bool inUse { get {
                // Empty slots report not in use before data.conf is read.
                if (data.isEmpty)
                {
                    return false;
                }
                return PlayerData.Instance.IsInUseStageID(data.conf);
            } }

        const float selectedScaleVal = 1.1f;
        const float scaleTweenTime = 0.3f;

        Vector3 originalVec;
        Vector2 originalPivot;
        bool isFirstLoad;
        /// <summary>
        /// 刷新选中状态
        /// </summary>
        void RefreshSelected()
        {
            bool _selected = PetCultivatePanel.IsSelectedGrade(this.data.conf);
            if (Selected != null)
                Selected.SetActive(_selected);
            if (InUse != null)
                InUse.SetActive(inUse);
            if (New != null)
                New.SetActive(PlayerData.Instance.isNewPetId(this.data.pet_id));

            // The resting scale and pivot are captured only on the first refresh, and every later
            // state is computed from them rather than from the current transform. With a scale of
            // (1,1,1), selecting twice still gives (1.1,1.1,1) rather than 1.21. The this != null
            // test uses Unity's destroyed-object check.
            if (!isFirstLoad && this != null)
            {
                originalVec = transform.localScale;
                originalPivot = transform.GetComponent<RectTransform>().pivot;
                isFirstLoad = true;
            }

            if (_selected)
            {
                if (this != null)
                {
                    transform.localScale = new Vector3(originalVec.x * selectedScaleVal, originalVec.y * selectedScaleVal, originalVec.z);
                    // Moving the pivot's y to 0 anchors the bottom edge, so the enlarged slot
                    // grows upward.
                    transform.GetComponent<RectTransform>().pivot = new Vector2(originalPivot.x, 0);
                }
            }
            else
            {
                if (this != null)
                {
                    transform.localScale = new Vector3(originalVec.x, originalVec.y, originalVec.z);
                    transform.GetComponent<RectTransform>().pivot = originalPivot;
                }
            }
        }

        /// <summary>
        /// 点击事件
        /// </summary>
        void OnClick()
        {
            // The new flag is cleared before the selection check, so clicking an already selected
            // slot still clears it. The badge hides only when the callback runs.
            if (PlayerData.Instance.isNewPetId(data.pet_id))
            {
                CommonNet.changeBackPackStatus_cs(this.data.pet_id,-1,-1, (string success) =>
                {
                    New.SetActive(false);
                });
            }
            // Clicking the current selection again plays no sound and sends no event.
            if (PetCultivatePanel.IsSelectedGrade(data.conf))
            {
                return;
            }
            AudioManager.Instance.stopPlay();
            AudioManager.Instance.PlayCommonAudio("btn_click");
            EventManager.instance.SendEvent(GameEvent.OnSelectPetCultivateScrollItem, new List<object>() { this.data.conf });
            }

        /// <summary>
        /// 刷新物品槽位置
        /// </summary>
        /// <param name="data"></param>
        void RefreshPetScrollItem(PetCultivateLoopScrollData data)
        {
            // Unity's SendMessage reaches private methods by name, which is how the scroll sources
            // in this document hand data to their cells.
            this.data = data;
            btn.interactable = !data.isEmpty;
            icon.gameObject.SetActive(!data.isEmpty);
            // Empty slots refresh too, so a recycled cell drops its scale and badges.
            if (!data.isEmpty)
            {
                icon.sprite = data.sprite;
            }
            RefreshSelected();
        }

        void OnSelectedChanged(List<System.Object> parameters)
        {
            RefreshSelected();
        }
      
        private void Start()
        {
            EventManager.instance.AddEvent(GameEvent.OnSelectPetCultivateScrollItem, OnSelectedChanged);
            // The click handler goes on the Button of this GameObject, looked up here rather than
            // taken from the btn field.
            GetComponent<Button>().onClick.AddListener(OnClick);
        }
    }
}
