/*
 * Shows step-by-step UI guidance on a panel. Subclasses register triggers with AddGuide; each
 * trigger pairs a guide id and a local step with a predicate and a target RectTransform.
 * RefreshGuideTrigger runs on enable and one second after each RefreshGuideData event. It drops
 * triggers whose guide id is no longer in GuideDataManager.guideList and makes the first passing
 * one current. Update calls CheckGuide each frame, which shows the current tip through
 * GuideManager once its predicate holds and then plays a matching voice clip. RemoveLocalStepGuide
 * moves the current trigger on to the next local step of the same guide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class PanelBase : MonoBehaviour
{
    /// <summary>
    /// Set only by SetPanelData; this class stores it but never reads it.
    /// </summary>
    protected List<object> dataList;
    /// <summary>
    /// When false, CheckGuide does nothing; it is changed only through UpdateGuideEnable.
    /// </summary>
    private bool guideEnable = true;
    /// <summary>
    /// The one trigger eligible for display, or null when RefreshGuideTrigger found none.
    /// CheckGuide, refreshTipUI and the Get* layout methods read it.
    /// </summary>
    private GuideTrigger curGuideTrigger;
    /// <summary>
    /// Registration order is priority, because RefreshGuideTrigger picks the first trigger whose
    /// predicate passes. The list is cleared in OnDisable, so triggers must be added again each
    /// time the panel is enabled.
    /// </summary>
    List<GuideTrigger> guideTriggerList = new List<GuideTrigger>();
    public void AddGuide(GameConfig.Guide guideStep,Func<bool> isTrigger, RectTransform rectTransform, GameConfig.GuideLocalStep localStep = GameConfig.GuideLocalStep.Local_FirstStep)
    {
        // Duplicates are not checked: registering the same guide and step twice adds two entries,
        // and RemoveLocalStepGuide removes only the first of them.
        guideTriggerList.Add(new GuideTrigger(guideStep,isTrigger,rectTransform,localStep));
    }

    public void RemoveLocalStepGuide(GameConfig.Guide guideStep, GameConfig.GuideLocalStep localStep)
    {
        // Does nothing unless the named pair is the current trigger, so finishing a step that is
        // not on screen leaves the list untouched.
        if (curGuideTrigger != null && curGuideTrigger.guideStep == guideStep && curGuideTrigger.localStep == localStep)
        {
            for (int i = 0; i < guideTriggerList.Count; i++)
            {
                if (guideTriggerList[i].guideStep == guideStep && guideTriggerList[i].localStep == localStep)
                {
                    guideTriggerList.RemoveAt(i);
                    break;
                }
            }

            // 展示下一步的引导
            if (localStep == GameConfig.GuideLocalStep.Local_FirstStep)
            {
                // Looks for the Second step of the same guide. The new current trigger has
                // isEnable false, so CheckGuide shows it once its predicate holds. If no Second
                // step is found, curGuideTrigger keeps pointing at the removed trigger.
                for (int i = 0; i < guideTriggerList.Count; i++)
                {
                    if (guideTriggerList[i].guideStep == guideStep && guideTriggerList[i].localStep == GameConfig.GuideLocalStep.Local_SecondStep)
                    {
                        curGuideTrigger = guideTriggerList[i];    
                        return;
                    }
                }
                return;
            }

            // A Second step leads to the Third step in the same way. Finishing a Third step does
            // not advance, and curGuideTrigger stays on the removed trigger until the next
            // refresh.
            if (localStep == GameConfig.GuideLocalStep.Local_SecondStep)
            {
                for (int i = 0; i < guideTriggerList.Count; i++)
                {
                    if (guideTriggerList[i].guideStep == guideStep && guideTriggerList[i].localStep == GameConfig.GuideLocalStep.Local_ThirdStep)
                    {
                        curGuideTrigger = guideTriggerList[i];    
                        return;
                    }
                }
                return;
            }
        }
    }
    
    public void RefreshGuideTrigger()
    {
        // Cleared first so that nothing stays current when there are no pending guides or no
        // triggers. In that case the early return leaves the list unfiltered.
        curGuideTrigger = null;
        
        if(GuideDataManager.guideList == null || GuideDataManager.guideList.Count < 1  || guideTriggerList.Count < 1) 
            return;
         
        // 过滤已经不存在的引导
        HashSet<int> set = new HashSet<int>();
        // Collects the ids of the guides still pending in GuideDataManager.guideList.
        foreach (var item in GuideDataManager.guideList)
        {
            set.Add(item);
        }

        // Walks backwards so that RemoveAt does not shift an unchecked entry into an index already
        // passed. Example: the pending ids hold only Feed and the list is [DressUp, Feed]; DressUp
        // is removed and Feed is then tested.
        for (int i = guideTriggerList.Count - 1; i >= 0; i--)
        {
            if (!set.Contains((int)guideTriggerList[i].guideStep))
            {
                guideTriggerList.RemoveAt(i);
            }
        }
       
        if (guideTriggerList != null && guideTriggerList.Count > 0)
        {
            for (int i = 0; i < guideTriggerList.Count; i++)
            {
                // A null predicate counts as passing here. CheckGuide, however, requires a
                // non-null predicate, so such a trigger becomes current but its tip is never
                // shown.
                if (guideTriggerList[i].isTrigger == null || guideTriggerList[i].isTrigger.Invoke())
                {
                    curGuideTrigger = guideTriggerList[i];
                    return;
                }
            }
        }
    }
    
    public void CheckGuide()
    {
        if (!guideEnable) return;

        // 弹窗出现时，此处逻辑暂停
        if (UIManager.Instance.GetPanel(UIManager.PanelType.PetTips) != null)
        {
            return;
        }
        
        // The predicate is evaluated every frame until it first returns true. The tip is then
        // shown once, and setting isEnable stops it from being shown again on later Updates.
        if (curGuideTrigger != null && curGuideTrigger.isTrigger != null && curGuideTrigger.isTrigger.Invoke() && !curGuideTrigger.isEnable)
        {
            bool isHide = curGuideTrigger.guideStep == GameConfig.Guide.EggIncubate && curGuideTrigger.localStep == GameConfig.GuideLocalStep.Local_SecondStep;
            Debug.Log(string.Format("隐藏引导语：{0}", isHide));
            // The icon, offset, size and text placement come from the current trigger's guide and
            // local step through the Get* methods below. The message text comes from
            // GuideDataManager.GetCurTipMes.
            GuideManager.Instance.SetTips(curGuideTrigger.rectTransform, GuideDataManager.GetCurTipMes(curGuideTrigger.guideStep,curGuideTrigger.localStep), GetGuidIconName(), GetGuidVectorPosition(), GetGuidVectorSize(), GetGuidPosition());
            curGuideTrigger.isEnable = true;
            // The coroutine reads curGuideTrigger before its first yield, so it picks the clip for
            // the trigger that was just shown.
            StartCoroutine(beginPlayAudio());
        }
    }

    private IEnumerator<object> beginPlayAudio()
    {
        String audioName = "";
        // Guides not listed leave the name empty, and the coroutine ends without loading anything.
        // EggCompound uses a separate clip only for its Second step; EggIncubate shares one clip
        // between its Second and Third steps.
        switch (curGuideTrigger.guideStep)
        {
            case GameConfig.Guide.Feed:
                audioName = "g_feed";
                break;        
            case GameConfig.Guide.DressUp:
                audioName = "g_dressup";
                break;        
            case GameConfig.Guide.StageUp:
                audioName = "g_stage";
                break;
            case GameConfig.Guide.EggCompound:
                if (curGuideTrigger.localStep == GameConfig.GuideLocalStep.Local_SecondStep)
                {
                    audioName = "g_dianjiToEgg";
                }
                else
                {
                    audioName = "g_suipianhecheng";
                }                
                break;
            case GameConfig.Guide.EggIncubate:
                if (curGuideTrigger.localStep == GameConfig.GuideLocalStep.Local_SecondStep || curGuideTrigger.localStep == GameConfig.GuideLocalStep.Local_ThirdStep)
                {
                    audioName = "g_clickTofuhua";
                }
                else
                {
                    audioName = "g_eggcanfuhua";
                }                
                break;
        }

        if (audioName.Length < 1)
        {
            yield break;
        }
        
        var handle = GameConfig.package.LoadAssetAsync<AudioClip>(audioName);
        // Yields the load handle so the clip plays only after the asynchronous load finishes. The
        // value 5 is passed to AudioManager.PlayAudio unchanged.
        yield return handle;
        var audioClip = handle.AssetObject as AudioClip;
        AudioManager.Instance.PlayAudio(audioClip, 5);
    }

    private void ReceiveRefreshEvent(List<object> list = null)
    {
        // The event's list is ignored. Each event starts its own one-second delay, so several
        // events in quick succession cause several refreshes.
        StartCoroutine(DelayRefreshGuideTrigger());
    }

    private IEnumerator<object> DelayRefreshGuideTrigger()
    {
        yield return new WaitForSeconds(1f);
        Debug.LogWarning("延迟1s 展示引导");
        RefreshGuideTrigger();
    }
    
    public void refreshTipUI(GameConfig.Guide guide, GameConfig.GuideLocalStep localStep)
    {
        // Re-sends the tip only for a trigger that is already shown and belongs to the given
        // guide. The layout uses the trigger's own local step.
        if (curGuideTrigger != null && curGuideTrigger.isEnable && curGuideTrigger.guideStep == guide)
        {
            GuideManager.Instance.SetTips(curGuideTrigger.rectTransform, GuideDataManager.GetCurTipMes(curGuideTrigger.guideStep,curGuideTrigger.localStep), GetGuidIconName(), GetGuidVectorPosition(), GetGuidVectorSize(), GetGuidPosition());
        }
    }

    public void SetPanelData(List<object> dataList)
    {
        this.dataList = dataList;
    }

    protected virtual void OnEnable()
    {
        // The refresh runs before the event is subscribed and before any subclass code placed
        // after base.OnEnable. Triggers added after this point become current only on a later
        // RefreshGuideTrigger.
        RefreshGuideTrigger();
        EventManager.instance.AddEvent(GameEvent.RefreshGuideData,ReceiveRefreshEvent);
    }

    protected virtual void OnDisable()
    {
        // Dropping all triggers here means a re-enabled panel has none until AddGuide is called
        // again.
        guideTriggerList.Clear();
        EventManager.instance.RemoveEventFunc(GameEvent.RefreshGuideData,ReceiveRefreshEvent);
    }

    protected virtual void Update()
    {
        CheckGuide();
    }

    protected virtual void UpdateGuideEnable(bool guideEnableStatus)
    {
        guideEnable = guideEnableStatus;
    }

    protected string GetGuidIconName()
    {
        string iconName = "";
        // Reads curGuideTrigger without a null check; both callers reach it only when a current
        // trigger exists. Guides outside the switch get an empty icon name.
        switch (curGuideTrigger.guideStep)
        {
            case GameConfig.Guide.Feed:
                iconName = "guid_feedcoin";
                break;        
            case GameConfig.Guide.DressUp:
                iconName = "guid_show";
                break;        
            case GameConfig.Guide.StageUp:
                iconName = "guid_stageup";
                break;
            case GameConfig.Guide.EggCompound:
                if (curGuideTrigger.localStep == GameConfig.GuideLocalStep.Local_SecondStep)
                {
                    iconName = "guid_cubin";
                }
                else
                {
                    iconName = "guid_topegg_icon";
                }
                
                break;
            case GameConfig.Guide.EggIncubate:
                if (curGuideTrigger.localStep == GameConfig.GuideLocalStep.Local_SecondStep)
                {
                    iconName = "guid_egg";
                }
                else if (curGuideTrigger.localStep == GameConfig.GuideLocalStep.Local_ThirdStep)
                {
                    iconName = "guid_beginfuhua";
                }
                else
                {
                    iconName = "guid_topegg_icon";
                }
                break;
        }

        return iconName;
    }
    
    protected Vector3 GetGuidVectorPosition()
    {
        Vector3 vector3Position = Vector3.zero;
        // Example: the EggCompound First step gets (9, 2, 0) and its Second step gets (-7, 2, 0).
        // Guides not listed get Vector3.zero.
        switch (curGuideTrigger.guideStep)
        {
            case GameConfig.Guide.Feed:
            case GameConfig.Guide.DressUp:
                vector3Position = new Vector3(-7.0f, 2.0f, 0.0f);
                break;
            case GameConfig.Guide.StageUp:
                vector3Position = new Vector3(-7.0f, 2.0f, 0.0f);
                break;
            
            case GameConfig.Guide.EggCompound:
                if (curGuideTrigger.localStep == GameConfig.GuideLocalStep.Local_SecondStep)
                {
                    vector3Position = new Vector3(-7.0f, 2.0f, 0.0f);
                }
                else
                {
                    vector3Position = new Vector3(9f, 2.0f, 0.0f);
                }                
                break;
            case GameConfig.Guide.EggIncubate:
                if (curGuideTrigger.localStep == GameConfig.GuideLocalStep.Local_SecondStep || curGuideTrigger.localStep == GameConfig.GuideLocalStep.Local_ThirdStep)
                {
                    vector3Position = new Vector3(-7.0f, 2.0f, 0.0f);
                }
                else
                {
                    vector3Position = new Vector3(9f, 2.0f, 0.0f);
                }                
                break;
        }
        
        return vector3Position;
    }

    protected Vector2 GetGuidVectorSize()
    {
        Vector2 vector2Size = Vector2.zero;
        // Example: EggIncubate gives 182x163 for its Second step, 280x113 for its Third step and
        // 90x90 for any other step. Guides not listed get Vector2.zero.
        switch (curGuideTrigger.guideStep)
        {
            case GameConfig.Guide.Feed:
            case GameConfig.Guide.StageUp: 
                vector2Size = new Vector2(280, 120f);
                break;
            case GameConfig.Guide.DressUp:
                vector2Size = new Vector2(90f, 90f);
                break;
            
            case GameConfig.Guide.EggCompound:
                if (curGuideTrigger.localStep == GameConfig.GuideLocalStep.Local_SecondStep)
                {
                    vector2Size = new Vector2(280, 120f);
                }
                else
                {
                    vector2Size = new Vector2(90f, 90f);
                }                
                break;
            case GameConfig.Guide.EggIncubate:
                if (curGuideTrigger.localStep == GameConfig.GuideLocalStep.Local_SecondStep)
                {
                    vector2Size = new Vector2(182f, 163f);
                }
                else if (curGuideTrigger.localStep == GameConfig.GuideLocalStep.Local_ThirdStep)
                {
                    vector2Size = new Vector2(280f, 113f);
                }
                else
                {
                    vector2Size = new Vector2(90f, 90f);
                }                
                break;
        }
        
        return vector2Size;
    }

    protected GameConfig.GuideMesPosition GetGuidPosition()
    {
        // Only EggCompound and EggIncubate choose a placement; every other guide falls through to
        // GuideMesPosition_None.
        if (curGuideTrigger.guideStep == GameConfig.Guide.EggCompound)
        {
            if (curGuideTrigger.localStep == GameConfig.GuideLocalStep.Local_SecondStep)
            {
                return GameConfig.GuideMesPosition.GuideMesPosition_None;
            }
            else
            {
                return GameConfig.GuideMesPosition.GuideMesPosition_Left;
            }                
        } 
        
        if (curGuideTrigger.guideStep == GameConfig.Guide.EggIncubate) 
        {
            if (curGuideTrigger.localStep == GameConfig.GuideLocalStep.Local_SecondStep)
            {
                return GameConfig.GuideMesPosition.GuideMesPosition_Up;
            }
            else if (curGuideTrigger.localStep == GameConfig.GuideLocalStep.Local_ThirdStep)
            {
                return GameConfig.GuideMesPosition.GuideMesPosition_None;
            }
            else
            {
                return GameConfig.GuideMesPosition.GuideMesPosition_Left;
            }  
        }

        return GameConfig.GuideMesPosition.GuideMesPosition_None;
    }
    
    /// <summary>
    /// Mutable record of one registered step; PanelBase reads and writes its fields directly.
    /// </summary>
    public class GuideTrigger
    {
        public GameConfig.Guide guideStep;
        public GameConfig.GuideLocalStep localStep;
        public Func<bool> isTrigger;
        public RectTransform rectTransform;
        public bool isEnable; // 记录引导是否展示

        public GuideTrigger(GameConfig.Guide guideStep, Func<bool> isTrigger, RectTransform rectTransform, GameConfig.GuideLocalStep localStep)
        {
            this.guideStep = guideStep;
            this.localStep = localStep;
            this.isTrigger = isTrigger;
            this.rectTransform = rectTransform;
            // Starts false; CheckGuide sets it to true when the tip is first shown.
            this.isEnable = false;
        }
    }
}
