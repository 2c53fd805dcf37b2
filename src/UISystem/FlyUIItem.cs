/*
 * While the button is held and interactable, spawns copies of flyItem at this object's position
 * every instantiateDuration seconds of real time. Each copy is tweened with DOTween toward a
 * target and hidden when it arrives, which frees it for reuse. The target is either the current
 * pet's mouth or toTrans, converted to a screen point when isWorldPos is set. OnPointerDown sets
 * isClick only when the button is interactable, and OnPointerUp or ForceStopFlyItemSprite clears
 * it. Start must have fetched the Button before Update runs.
 */
using DG.Tweening;
using System.Collections.Generic;
using HotUpdate.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.U2D;
using UnityEngine.UI;
using YooAsset;

namespace UISystem
{
    /// <summary>
    /// 飞行item
    /// </summary>
    public class FlyUIItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// flyDuration is the length of each flight in seconds; instantiateDuration is the gap
        /// between spawns.
        /// </summary>
        public float flyDuration = 0.8f;
        public float instantiateDuration = 0.2f;
        public GameObject flyItem;
        /// <summary> 是否是世界坐标 </summary>
        public bool isWorldPos;
        /// <summary> 是否是宠物嘴巴位置 </summary>
        public bool isMouthPos;
        /// <summary> 目标位置 </summary>
        public Transform toTrans;

        Button button;
        float nextTime;
        bool isClick;

        /// <summary>
        /// Every copy ever spawned; inactive ones are free for reuse.
        /// </summary>
        List<GameObject> flyItems = new List<GameObject>();
        /// <summary>
        /// Read once per launch. A copy heads for where the target was at spawn time and does not
        /// follow it while flying. With isWorldPos the position goes through the main camera's
        /// WorldToScreenPoint.
        /// </summary>
        private Vector3 toPos
        {
            get
            {
                if (isMouthPos)
                {
                    if (!isWorldPos)
                        return MonoSinglton<CharacterManager>.Instance.curPetMouth.position;
                    else
                        return Camera.main.WorldToScreenPoint(MonoSinglton<CharacterManager>.Instance.curPetMouth.position);
                }
                else
                {
                    if (!isWorldPos)
                        return toTrans.position;
                    else
                        return Camera.main.WorldToScreenPoint(toTrans.position);
                }
            }
        }
        public void OnPointerDown(PointerEventData eventData)
        {
            // Presses on a non-interactable button never start spawning.
            if (!button.interactable) return;
            isClick = true;
        }


        public void OnPointerUp(PointerEventData eventData)
        {
            isClick = false;
        }

        public void UpDateFlyItemSprite(string spritePath)
        {
            // A null path leaves every sprite unchanged.
            if (spritePath == null) return;

            // The sprite is updated on the template and on every pooled copy, so icons reused
            // later match.
            // The atlas handle is released once the sprites are set.
            AssetOperationHandle handle = GameConfig.package.LoadAssetSync<SpriteAtlas>("StageDiamond");
            SpriteAtlas atlas = (SpriteAtlas)handle.AssetObject;
            flyItem.GetComponent<Image>().sprite = atlas.GetSprite(spritePath);

            foreach (var flyCopy in flyItems)
            {
                flyCopy.GetComponent<Image>().sprite = atlas.GetSprite(spritePath);
            }
            handle.Release();
        }

        /// <summary>
        /// 强制结束动画飘出
        /// </summary>
        public void ForceStopFlyItemSprite()
        {
            isClick = false;
        }

        /// <summary>
        /// Reuses the first inactive copy, or else creates one under the UIManager canvas and
        /// records it. Copies hide only when their tween completes, so a copy is reused only after
        /// its flight ends.
        /// </summary>
        void CreateFlyItem()
        {
            GameObject flyCopy = null;
            for (int i = 0; i < flyItems.Count; i++)
            {
                if (!flyItems[i].activeSelf)
                {
                    flyCopy = flyItems[i];
                    break;
                }
            }
            if (flyCopy == null)
            {
                flyCopy = Instantiate(flyItem, MonoSinglton<UIManager>.Instance.canvas.transform);
                flyItems.Add(flyCopy);
            }

            flyCopy.transform.position = transform.position;
            flyCopy.gameObject.SetActive(true);

            flyCopy.transform.DOMove(toPos, flyDuration).onComplete = () =>
            {
                flyCopy.gameObject.SetActive(false);
            };
        }
        private void Start()
        {
            button = GetComponent<Button>();
        }
        void Update()
        {
            // A button that becomes non-interactable pauses spawning without clearing isClick.
            if (!button.interactable) return;


            // nextTime starts at 0, so the first press spawns at once. A new press within
            // instantiateDuration of the last spawn waits out the remainder. realtimeSinceStartup
            // ignores timeScale.
            if (!isClick || Time.realtimeSinceStartup < nextTime) return;

            // With 0.2 seconds at 60 fps, a copy appears about every 12 frames, and never more
            // than one per frame.
            nextTime = Time.realtimeSinceStartup + instantiateDuration;

            CreateFlyItem();
        }


    }
}
