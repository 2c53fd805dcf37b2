/*
 * Drives a pet's Spine animations through the SkeletonAnimationHandle on the same GameObject. A
 * tap plays a random click one-shot, and only while the current animation is idle. PlayeAnim maps
 * an AnimType to a state name. For upgrade, feeding and advancement it also plays a big or small
 * effect on CharacterManager.Instance.effectCtrl, which is another InteractionController, and it
 * invokes the optional callback once that effect's duration has elapsed, using a DOTween delay.
 * PlayeBoatAnim does the same name mapping for boat states. PlayPetEffect and GetPetEffectDuration
 * resolve effect states through effectDic.
 */
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using Spine.Unity;
using StaticConfig;
using UnityEngine;
using YooAsset;
using HotUpdate.Tools;
using Protocol;

namespace SpineController
{
    public class InteractionController : MonoBehaviour
    {
        /// <summary>
        /// The explicit values matter only to callers; PlayeAnim switches on the members.
        /// </summary>
        public enum AnimType
        {
            idle = 0, // 待机
            shengji = 1,//升级
            weishi = 2, // 喂食
            zhuangban = 3, //装扮
            zhihui = 4, //指挥修船
            jinjie = 5,  //进阶
        }
        /// <summary>
        /// PlayeBoatAnim maps these members to hyphenated state names, because a C# identifier
        /// cannot contain a hyphen.
        /// </summary>
        public enum AnimType_Boat {
            idle,
            left_paddling,
            paddling,
            right_paddling,
            speed_up_L1_loop,
            speed_up_L1,
            speed_up_L2_loop,
            speed_up_L2,
        }
        /// <summary>
        /// PlayeAnim picks the ...da member of each pair when showBigEffect is true and the ...xiao
        /// member otherwise.
        /// </summary>
        public enum EffectType {
            jinjieda,
            jinjiexiao,
            shengjida,
            shengjixiao,
            weishida,
            weishixiao
        }

        /// <summary>
        /// Each effect maps to a Spine state of the same text. PlayPetEffect and
        /// GetPetEffectDuration index this dictionary directly, so a new EffectType without an
        /// entry throws KeyNotFoundException.
        /// </summary>
        private Dictionary<EffectType, string> effectDic = new Dictionary<EffectType, string>{
            {EffectType.jinjieda, "jinjieda" },
            {EffectType.jinjiexiao, "jinjiexiao" },
            {EffectType.shengjida, "shengjida" },
            {EffectType.shengjixiao, "shengjixiao" },
            {EffectType.weishida, "weishida" },
            {EffectType.weishixiao, "weishixiao" },
        };

        /// <summary>
        /// Start uses this name to move the GameObject onto that layer.
        /// </summary>
        private const string layerMaskName = "Character";
   
        // 点击动画可选列表
        readonly List<string> dianjiList = new List<string>
        {
            "dianji1",
            "dianji2",
            "dianji3"
        };
        const string idle = "idle";
        const string shengji = "shengji";
        const string weishi = "weishi";
        const string zhuangban = "zhuangban"; 
        const string zhihui = "zhihui"; 
        const string jinjie = "idle";
        /// <summary>
        /// Backing field for the lazily cached component below.
        /// </summary>
        private SkeletonAnimationHandle _skeletonAnimationHandle;
        /// <summary>
        /// Scratch list reused by every tap: it is cleared first, then filled with candidate click
        /// animations.
        /// </summary>
        private List<string> names = new List<string>();

        /// <summary>
        /// Calls GetComponent once and caches the result. If the component is absent, the field
        /// stays null, the lookup repeats on each access, and callers then throw.
        /// </summary>
        private SkeletonAnimationHandle skeletonAnimationHandle
        {
            get
            {
                if (_skeletonAnimationHandle == null) _skeletonAnimationHandle = GetComponent<SkeletonAnimationHandle>();
                return _skeletonAnimationHandle;
            }
        }

        bool IsIdleAnim(string animName)
        {
            return animName == idle;
        }

        /// <summary>
        /// The stage threshold decides which effect plays: curPetStage 1 gives the ...xiao effect,
        /// and 2 or more gives the ...da effect.
        /// </summary>
        private bool showBigEffect
        {
            get
            {
                return CharacterManager.Instance.curPetStage >= 2;
            }
        }

        // 当前状态是不是 idle状态 如果是播放其他点击动画 并且回到 idle状态 如果不是则什么都不做
        public void TapCharacter(bool isBeforeClassGame = false)
        {
            Debug.Log("tap " + this.gameObject.name);
            // If a click one-shot or any other non-idle animation is still playing, the tap is
            // ignored, so rapid taps do not stack animations.
            var anim = skeletonAnimationHandle.GetCurrentAnimation();
            if (!IsIdleAnim(anim.Name))
            {
                return;
            }
            names.Clear();
            // The filter drops idle and the current animation name. Because this point is reached
            // only while idle, all three dianji entries normally survive.
            for (int i = 0; i < dianjiList.Count; i++)
            {
                if (!IsIdleAnim(dianjiList[i]) && dianjiList[i] != anim.Name)
                {
                    names.Add(dianjiList[i]);
                }
            }

            if (names.Count < 1)
            {
                return;
            }
            // Random.Range with int arguments excludes the upper bound: with three names it
            // returns 0, 1 or 2.
            var randomAnimation = skeletonAnimationHandle.GetAnimationForState(names[UnityEngine.Random.Range(0, names.Count)]);
            skeletonAnimationHandle.PlayOneShot(randomAnimation, 0);

            // The click analytics event is sent only for ordinary taps. It is tagged with the pet
            // currently selected in PetCultivatePanel.
            if(isBeforeClassGame == false)
            {
                LogInfo logInfo = new LogInfo();
                logInfo.eventtype = "pet_click_pet";
                logInfo.pet_id = UISystem.PetCultivatePanel.curPetID;
                logInfo.resources_id = UISystem.PetCultivatePanel.curPetResourcesID;
                LogManager.Instance.SendPetLog(LogManager.LogType.LogType_Click, logInfo);
            }

        }

        /// <summary>
        /// durationTime stays 0 for idle, zhuangban and zhihui, so on those paths the callback
        /// fires on the next tween update. The effects play on effectCtrl, not on this instance's
        /// own skeleton.
        /// </summary>
        public void PlayeAnim(AnimType animType, bool once = false, System.Action action = null)
        {
            string stateName = null;
            float durationTime = 0;
            switch (animType)
            {
                case AnimType.idle:
                    stateName = idle;
                    break;
                case AnimType.shengji:
                    stateName = shengji;
                    if (showBigEffect)
                    {
                        durationTime = CharacterManager.Instance.effectCtrl.GetPetEffectDuration(EffectType.shengjida);
                        CharacterManager.Instance.effectCtrl.PlayPetEffect(EffectType.shengjida);
                    }
                    else
                    {
                        durationTime = CharacterManager.Instance.effectCtrl.GetPetEffectDuration(EffectType.shengjixiao);
                        CharacterManager.Instance.effectCtrl.PlayPetEffect(EffectType.shengjixiao);
                    }
                    break;
                case AnimType.weishi:
                    stateName = weishi;
                    if (showBigEffect)
                    {
                        durationTime = CharacterManager.Instance.effectCtrl.GetPetEffectDuration(EffectType.weishida);
                        CharacterManager.Instance.effectCtrl.PlayPetEffect(EffectType.weishida);
                    }
                    else
                    {
                        durationTime = CharacterManager.Instance.effectCtrl.GetPetEffectDuration(EffectType.weishixiao);
                        CharacterManager.Instance.effectCtrl.PlayPetEffect(EffectType.weishixiao);
                    }
                    break;
                case AnimType.zhuangban:
                    stateName = zhuangban;
                    break;
                case AnimType.zhihui:
                    stateName = zhihui;
                    break;
                case AnimType.jinjie:
                    stateName = jinjie;
                    if (showBigEffect)
                    {
                        durationTime = CharacterManager.Instance.effectCtrl.GetPetEffectDuration(EffectType.jinjieda);
                        CharacterManager.Instance.effectCtrl.PlayPetEffect(EffectType.jinjieda);
                    }
                    else
                    {
                        durationTime = CharacterManager.Instance.effectCtrl.GetPetEffectDuration(EffectType.jinjiexiao);
                        CharacterManager.Instance.effectCtrl.PlayPetEffect(EffectType.jinjiexiao);
                    }

                    // Only advancement also starts the background effect animation.
                    CharacterManager.Instance.PlayEffectBgAnimation(true);
                    break;
                default:
                    break;
            }
            // For jinjie, the callback waits for dianji2 to finish. The durationTime and stateName
            // values set above are not used on this path.
            if (animType == AnimType.jinjie)
            {
                // The delay equals dianji2's Spine duration in seconds. The third PlayOneShot
                // argument is false only on this path.
                var animation = skeletonAnimationHandle.GetAnimationForState("dianji2");
                skeletonAnimationHandle.PlayOneShot(animation, 0, false);
                // The audio load runs as a coroutine on this component alongside the animation.
                StartCoroutine(PlayJinjieAudio());
                DOTween.Sequence().SetDelay(animation.animation.Animation.Duration).AppendCallback(() =>{
                    action?.Invoke();
                });
            }
            else
            {
                // The delay starts counting when this line runs and is independent of the state
                // played below. On the effect paths it equals the effect's length.
                DOTween.Sequence().SetDelay(durationTime).AppendCallback(() =>{
                    Debug.Log("PlayEffect：结束动效播放");
                    action?.Invoke();
                });
                // With once set, the state plays as a one-shot on track 0; otherwise it is set
                // through PlayAnimationForState.
                if (once == true)
                {
                    var animation = skeletonAnimationHandle.GetAnimationForState(stateName);
                    skeletonAnimationHandle.PlayOneShot(animation, 0);
                }
                else
                {
                    skeletonAnimationHandle.PlayAnimationForState(stateName);
                }
            }
        }
        /// <summary>
        /// An unrecognised value falls to the default branch and leaves stateName null, which is
        /// then passed to the handle unchanged.
        /// </summary>
        public void PlayeBoatAnim(AnimType_Boat animType, bool once = false, System.Action action = null)
        {

            string stateName = null;
            switch (animType)
            {
                case AnimType_Boat.idle:
                    stateName = "idle";
                    break;
                case AnimType_Boat.left_paddling:
                    stateName = "left-paddling";
                    break;
                case AnimType_Boat.paddling:
                    stateName = "paddling";
                    break;
                case AnimType_Boat.right_paddling:
                    stateName = "right-paddling";
                    break;
                case AnimType_Boat.speed_up_L1_loop:
                    stateName = "speed-up-L1-loop";
                    break;
                case AnimType_Boat.speed_up_L1:
                    stateName = "speed-up-L1";
                    break;
                case AnimType_Boat.speed_up_L2_loop:
                    stateName = "speed-up-L2-loop";
                    break;
                case AnimType_Boat.speed_up_L2:
                    stateName = "speed-up-L2";
                    break;
                default:
                    break;
            }
            if (once == true)
            {
                var animation = skeletonAnimationHandle.GetAnimationForState(stateName);
                skeletonAnimationHandle.PlayOneShot(animation, 0);
            }
            else
            {
                skeletonAnimationHandle.PlayAnimationForState(stateName);
            }
        }

        /// <summary>
        /// This plays on this instance's skeleton; PlayeAnim reaches it through
        /// CharacterManager.Instance.effectCtrl.
        /// </summary>
        public void PlayPetEffect(EffectType effectType)
        {
            var animation = skeletonAnimationHandle.GetAnimationForState(effectDic[effectType]);
            skeletonAnimationHandle.PlayOneShot(animation, 0);
        }

        /// <summary>
        /// Returns the effect animation's Spine duration in seconds, or 0 when the state resolves
        /// to no animation, in which case PlayeAnim's callback fires at once.
        /// </summary>
        public float GetPetEffectDuration(EffectType effectType)
        {
            var animation = skeletonAnimationHandle.GetAnimationForState(effectDic[effectType]);
            if(animation != null)
                return animation.animation.Animation.Duration;
            return 0;

        }


        private void Start()
        {
            // LayerMask.NameToLayer converts the name to a layer index.
            gameObject.layer = LayerMask.NameToLayer(layerMaskName);
        }

        /// <summary>
        /// Waits for the YooAsset load. The as cast leaves clip null if the asset is missing or not
        /// an AudioClip. The handle is released once the clip is handed to the audio manager.
        /// </summary>
        IEnumerator<object> PlayJinjieAudio()
        {
            AssetOperationHandle handle = GameConfig.package.LoadAssetAsync<AudioClip>("jinjie");
            yield return  handle;
            AudioClip clip = handle.AssetObject as AudioClip;
            AudioManager.Instance.PlayAudio(clip);
            handle.Release();
        }

    }

}
