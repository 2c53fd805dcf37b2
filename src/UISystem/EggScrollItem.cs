/*
 * Shows one egg slot: its background and pattern sprites from EggPanel's shared cache, the "new"
 * and in-progress markers, and a selection highlight. Clicking a real egg clears its "new" flag on
 * the server, stores its id as EggPanel's static selection and broadcasts OnSelectEggScrollItem.
 * Every item listens for that event and re-reads the selection, so only the chosen slot is
 * highlighted. An item flagged by SetStaticBigOne serves as the panel's fixed large egg display
 * and skips the scale changes.
 */
using System.Collections.Generic;
using DG.Tweening;
using Protocol;
using UniFramework.Event;
using StaticConfig;
using UnityEngine;
using UnityEngine.UI;

namespace UISystem
{
    public class EggScrollItem :MonoBehaviour
    {
        public Image background;
        public Image arabesques;
        public GameObject Egg_In_progress;
        public GameObject New;
        public GameObject Selected;
        public Button btn;
        public GameObject Egg_No;

        private EggLoopScrollData data;
        /// <summary>
        /// Set by SetStaticBigOne; such an item keeps its fixed scale and is the only kind that
        /// toggles Egg_No.
        /// </summary>
        private bool skipTween = false;


        private const float selectedScaleVal = 1.1f;
        private const float scaleTweenTime = .3f;
        private bool isFirstLoad;
        private Vector3 originalVec;
        private Vector2 originalPivot;

        /// <summary>
        /// 刷新选中状态
        /// </summary>
        private void RefreshSelected()
        {
            // Empty slots are never selected and never show the "new" marker.
            bool selected = !data.isEmpty && EggPanel.IsSelectedEgg(data.eggData.egg_id);
            if (Selected != null)
            {
                Selected.SetActive(selected);
            }

            if (!data.isEmpty)
            {
                if (New != null)
                {
                    New.SetActive(PlayerData.Instance.isNewEggId(data.eggData.egg_id));
                }
            }

            else
            {
                if (New != null)
                {
                    New.SetActive(false);
                }     
            }

            // The first call records the prefab's scale and pivot, so later selections scale from
            // those values and do not compound.
            if (!isFirstLoad)
            {
                originalVec = transform.localScale;
                originalPivot = transform.GetComponent<RectTransform>().pivot;
                isFirstLoad = true;
            }

            if (!skipTween)
            {
                if (selected)
                {
                    if (this != null)
                    { 
                        // A selected slot grows by selectedScaleVal with the pivot's y set to 0,
                        // so it grows upward from its bottom edge.
                        transform.localScale = new Vector3(originalVec.x * selectedScaleVal, originalVec.y * selectedScaleVal, originalVec.z);
                        transform.GetComponent<RectTransform>().pivot = new Vector2(originalPivot.x, 0);
                    }
                }
                else
                {
                    if(this!=null)
                    {
                        transform.localScale = new Vector3(originalVec.x, originalVec.y, originalVec.z);
                        transform.GetComponent<RectTransform>().pivot = originalPivot;
                    }  
                }
            }
        }

        /// <summary>
        /// 选择方法
        /// </summary>
        private void OnClick()
        {
            MonoSinglton<AudioManager>.Instance.PlayCommonAudio("btn_click");

            // Clicks are ignored while an egg is being broken or the pet tips panel is open.
            if (EggPanel.IsBreakingEgg())
            {
                Debug.Log("正在打开精灵蛋");
                return;
            }

            if (MonoSinglton<UIManager>.Instance.GetPanel(UIManager.PanelType.PetTips)!=null)
            {
                return;
            }
            
            // The "new" marker is cleared only after the server confirms the status change.
            if (PlayerData.Instance.isNewEggId(data.eggData.egg_id))
            {
                CommonNet.changeBackPackStatus_cs(-1, data.eggData.egg_id , -1, (string success) =>
                {
                    New.SetActive(false);
                });          
            }

            // Clicking the already selected egg stops here, after the "new" flag is handled, with
            // no re-broadcast.
            if (EggPanel.IsSelectedEgg(data.eggData.egg_id))
            {
                return;
            }

            EggPanel.RefreshSelectedEggID(data.eggData.egg_id);

            // The true flag marks a real click; EggPanel uses it to advance the incubate guide.
            EventManager.instance.SendEvent(GameEvent.OnSelectEggScrollItem,
                new List<object>(){data.eggData, true});
        }

        /// <summary>
        /// 刷新每一个滚动对象信息
        /// </summary>
        /// <param name="data"></param>
        public void RefreshEggScrollItem(EggLoopScrollData data)
        {
            this.data = data;
            background.gameObject.SetActive(!data.isEmpty);
            arabesques.gameObject.SetActive(!data.isEmpty);
            if (skipTween)
            {
                Egg_No.SetActive(data.isEmpty);
            }

            // Empty slots cannot be clicked, so OnClick only runs on items holding an egg.
            btn.interactable = !data.isEmpty;

            RefreshSelected();

            if (!data.isEmpty)
            {
                background.sprite = EggPanel.GetSprite(data.eggData.background_color_id);
                arabesques.sprite = EggPanel.GetSprite(data.eggData.arabesques_id);
                // The in-progress marker shows for incubating and hatchable eggs.
                Egg_In_progress.gameObject.SetActive(PlayerData.ConversionEggState(data.eggData.status) == PlayerData.EggState.ing ||  PlayerData.ConversionEggState(data.eggData.status) == PlayerData.EggState.Hatchable);
            }
        }
        
        public void SetStaticBigOne()
        {
            skipTween = true;
            transform.localScale = Vector3.one * selectedScaleVal;
        }

        /// <summary>
        /// 选择滚动对象监听事件
        /// </summary>
        /// <param name="parameters"></param>
        private void OnSelectedChanged(List<object> parameters)
        {
            RefreshSelected();
        }

        private void Start()
        {
            // Subscribed in Start and removed in OnDestroy, so the item keeps listening while it
            // is disabled.
            EventManager.instance.AddEvent(GameEvent.OnSelectEggScrollItem, OnSelectedChanged);
            btn.onClick.AddListener(OnClick);
        }

        private void OnDestroy()
        {
            EventManager.instance.RemoveEventFunc(GameEvent.OnSelectEggScrollItem, OnSelectedChanged);
        }
    }
}
