/*
 * Shows the result of an egg compound. RefreshEggCompound ignores a null bean; otherwise it finds
 * the two text objects, hides the egg, wires both buttons and starts a coroutine that loads the
 * "Egg" atlas and sets the shadow and decoration sprites. DOTween then shows the egg at 0.4 s and
 * scales it to 1 over one second, and hides the texts at 1.3 s. Either button plays a click sound,
 * sends CLoseEggCompound and destroys the panel. OnDestroy kills both sequences and releases the
 * atlas handle.
 */
using System.Collections;
using System.Collections.Generic;
using BeforeClassGame.Interaction.bean;
using DG.Tweening;
using HotUpdate.UI.BeforeClassGame.Interaction;
using StaticConfig;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using YooAsset;

namespace HotUpdate.UI.Egg
{
    public class EggCompoundPanel : MonoBehaviour
	{
        // 关闭按钮
		private GameObject close;
        // 布冯冯孵化按钮
        private GameObject btnHatch;

        private GameObject JingLingText; // 精灵孵化几处蛋出现的文字
        private GameObject JingLingEggText; // 精灵孵化出的文字
        /// <summary>
        /// Egg, eggShadow and eggArabe are public and are used without lookup, so they must be
        /// assigned before RefreshEggCompound runs.
        /// </summary>
        public GameObject Egg; // 布冯冯
        public Image eggShadow; // 布冯冯蛋的阴影
        public Image eggArabe;  // 布冯冯蛋的装饰
        private SpriteAtlas atlas; // Unity版图集
        private AssetOperationHandle atlasHandle;
        private Sequence eggShowSequence, textHideSequence;

		public void RefreshEggCompound(global::BeforeClassGame.Interaction.bean.EggCompoundBean eggCompoundBean)
		{
			if (eggCompoundBean != null)
			{
                JingLingText = transform.Find("JingLingText").gameObject;
                JingLingEggText = transform.Find("JingLingEggText").gameObject;
                // The egg starts hidden so that the delayed callback below can reveal it and scale
                // it up.
                Egg.SetActive(false);

                InitListener();
                StartCoroutine(PrepareEggImage("Egg", eggCompoundBean));
                MonoSinglton<AudioManager>.Instance.PlayCommonAudio("egg_select", 0f);
                //延时0.4s显示蛋
                eggShowSequence = DOTween.Sequence().SetDelay(0.4f);
                eggShowSequence.AppendCallback(() =>
                {
                     Egg.SetActive(true);
                     Egg.transform.DOScale(1,  1f);
                });
                //延时1.3S关闭文字
                  textHideSequence = DOTween.Sequence().SetDelay(1.3f);
                textHideSequence.AppendCallback(() =>
                {
                    JingLingText.SetActive(false);
                    JingLingEggText.SetActive(false);
                });
			}
            
		}
        // 准备Egg图片(同时刷新装饰眼睛、耳朵、背景色等)
        IEnumerator PrepareEggImage(string atlasName, global::BeforeClassGame.Interaction.bean.EggCompoundBean eggCompoundBean){
            // The atlas is loaded once per panel and reused for later refreshes; its handle is
            // released with the panel.
            if(atlas == null){
                // The atlas is loaded asynchronously through YooAssets; the coroutine waits on the
                // handle before it reads the asset.
                var handle = YooAssets.LoadAssetAsync<SpriteAtlas>(atlasName);
                atlasHandle = handle;
                yield return handle;
                atlas = handle.AssetObject as SpriteAtlas;
            }
            // 背景底图
            eggShadow.sprite = GetEggSprite(atlas, eggCompoundBean.background_color_id);
            // 装饰底图
            eggArabe.sprite = GetEggSprite(atlas, eggCompoundBean.arabesques_id);
        }

        private Sprite GetEggSprite(SpriteAtlas atlas, int id){
            // The id is resolved through the ResourcesConf table to a sprite name, and that name
            // is then looked up in the atlas.
            ResourcesConfCfg _Config = ResourcesConfCfg.GetData(id);
            return atlas.GetSprite(_Config.Unity_egg_image);
        }

        private void InitListener()
        {
            // The children are looked up only on the first call and then cached in the fields.
            if (close == null)
            {
                close = transform.Find("Close").gameObject;
            }
            if (btnHatch == null)
            {
                btnHatch = transform.Find("btnHatch").gameObject;
            }
			close.GetComponent<Button>().onClick.AddListener(delegate ()
			{
                destroy();
				
			});
            btnHatch.GetComponent<Button>().onClick.AddListener(delegate ()
			{
                destroy();
				
			});
            
        }

        //销毁自身
        private void destroy()
        {
           MonoSinglton<AudioManager>.Instance.PlayCommonAudio("egg_click", 0f);
           // The event goes out first; Destroy only takes effect at the end of the frame, which is
           // when OnDestroy cleans up.
           EventManager.instance.SendEvent(GameEvent.CLoseEggCompound, new List<object>());
            Destroy(transform.gameObject);
        }

        private void OnDestroy()
        {
            // The delayed egg and text callbacks would otherwise run on the destroyed panel.
            eggShowSequence?.Kill();
            textHideSequence?.Kill();
            atlasHandle?.Release();
        }
    }
}
