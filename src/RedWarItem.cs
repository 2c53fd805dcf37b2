/*
 * Drives one falling item of a red-envelope rain. Setup randomly makes it a knowledge item or a
 * learning-coin item, picks the matching reward config, and tweens it down a random lane until it
 * leaves the screen. A click stops the fall, rolls a reward capped by the config total and its
 * empty rate, adds it to the shared totals on RedEnvelopeWarController, shows the result for 0.7
 * seconds, then destroys the item. getRedRainItemData must run first, because clicking and
 * dropping read the config it stores.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Protocol;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RedWarItem : MonoBehaviour
{
    public GameObject redIcon;
    public GameObject awardIconSprite;
    public GameObject redEffect;
    public GameObject awardIcon;

    public GameObject awardIconNum;
    public Sprite fruitSprite;
    /// <summary>
    /// True from a click until the 0.7-second result sequence ends; while set, a RemoveRedIcon
    /// event does not destroy this item.
    /// </summary>
    bool isAwardShow;
    /// <summary>
    /// Reward rules for this item's kind: entry 0 of the config list for knowledge items, entry 1
    /// for learning-coin items.
    /// </summary>
    RedRainConfs _redRainConfs;
    RedConfig _currentRedConfig;

    /// <summary>
    /// Selects which shared running total on RedEnvelopeWarController the reward is counted
    /// against.
    /// </summary>
    bool isKnowledge;

    /// <summary>
    /// A null config or a speed of zero or less leaves the item untouched, with no listeners and no
    /// drop.
    /// </summary>
    public void getRedRainItemData(RedConfig redConfig)
    {
        if (redConfig == null || redConfig.speed <= 0) return;
        InitListener();
        _currentRedConfig = redConfig;
        // The integer overload excludes the upper bound, so this yields 0 or 1, an even split
        // between the two kinds.
        if (UnityEngine.Random.Range(0, 2) == 1)
        {
            isKnowledge = true;
            if (redIcon != null)
            {
                redIcon.SetActive(false);
            }

            if (awardIconSprite != null)
            {
                awardIconSprite.SetActive(true);
            }

            if (awardIcon != null)
            {
                awardIcon.GetComponent<Image>().sprite = fruitSprite;
            }

            // If the list has no entry for this kind, _redRainConfs keeps its earlier value, null
            // on a fresh item, and clickEffect then ignores clicks.
            if (_currentRedConfig != null && _currentRedConfig.redRainConfs != null &&
                _currentRedConfig.redRainConfs.Count > 0)
            {
                _redRainConfs = _currentRedConfig.redRainConfs[0];
            }
        }
        else
        {
            if (redIcon != null)
            {
                redIcon.SetActive(true);
            }

            if (awardIconSprite != null)
            {
                awardIconSprite.SetActive(false);
            }

            isKnowledge = false;
            if (_currentRedConfig != null && _currentRedConfig.redRainConfs != null &&
                _currentRedConfig.redRainConfs.Count > 1)
            {
                _redRainConfs = _currentRedConfig.redRainConfs[1];
            }
        }

        StartDrop();
    }

    /// <summary>
    /// Both the plain icon and the award sprite route clicks to clickEffect; only one of them is
    /// active at a time.
    /// </summary>
    private void InitListener()
    {
        if (redIcon != null)
        {
            redIcon.GetComponent<Button>().onClick.AddListener(() => { clickEffect(); });
        }

        if (awardIconSprite != null)
        {
            awardIconSprite.GetComponent<Button>().onClick.AddListener(() => { clickEffect(); });
        }
    }

    private void OnEnable()
    {
        EventManager.instance.AddEvent(GameEvent.RemoveRedIcon, OnRemoveRedIcon);
    }

    private void OnDisable()
    {
        EventManager.instance.RemoveEventFunc(GameEvent.RemoveRedIcon, OnRemoveRedIcon);
    }

    /// <summary>
    /// Items already showing a reward are skipped so their result sequence can finish and destroy
    /// them itself.
    /// </summary>
    private void OnRemoveRedIcon(List<object> data)
    {
        if (!isAwardShow)
        {
            transform.DOKill();
            Destroy(transform.gameObject);
        }
    }

    void clickEffect()
    {
        if (transform == null || _redRainConfs == null)
        {
            return;
        }

        isAwardShow = true;
        redIcon.SetActive(false);
        awardIconSprite.SetActive(false);
        transform.DOKill();
        // The combo count is static and shared by all items; from the second consecutive click on,
        // any existing combo effect is told to remove itself.
        RedEnvelopeWarController.comboCount++;
        if (RedEnvelopeWarController.comboCount > 1)
        {
            EventManager.instance.SendEvent(GameEvent.RemoveComboEffect);
        }

        // The maximum is raised by one because the integer Range excludes it. With min 1 and max
        // 10, the roll is 1 to 10.
        int awardCoin = UnityEngine.Random.Range(_redRainConfs.redPacket.minVal, _redRainConfs.redPacket.maxVal + 1);
        int allAwardCoin = isKnowledge
            ? RedEnvelopeWarController.singleAllKnowledge
            : RedEnvelopeWarController.singleAllLearningCoin;
        // Caps the reward at the config total. With totalVal 100 and 95 already won, a roll of 8
        // gives 103, so the award becomes 5; with 100 already won the click is empty.
        if (allAwardCoin + awardCoin <= _redRainConfs.totalVal)
        {
            getSingleNum(awardCoin);
        }
        else if (allAwardCoin < _redRainConfs.totalVal)
        {
            awardCoin = _redRainConfs.totalVal - allAwardCoin;
            getSingleNum(awardCoin);
        }
        else
        {
            getClickEmpty();
        }

        redEffect.SetActive(true);
        Sequence sequence = DOTween.Sequence();
        // The delay keeps the reward or empty result visible for 0.7 seconds before the item is
        // removed.
        sequence.SetDelay(0.7f);
        sequence.AppendCallback(() =>
        {
            if (transform == null)
            {
                return;
            }

            isAwardShow = false;
            redEffect.SetActive(false);
            awardIcon.SetActive(false);
            Destroy(transform.gameObject);
        });
    }

    void getSingleNum(int awardNum)
    {
        // emptyRate works as a percent. Range(1, 101) gives 1 to 100, so emptyRate 30 awards on 31
        // to 100, a 70% chance; 0 always awards and 100 never does.
        if (UnityEngine.Random.Range(1, 101) > _redRainConfs.redPacket.emptyRate)
        {
            awardIcon.SetActive(true);
            if (isKnowledge)
            {
                RedEnvelopeWarController.singleAllKnowledge += awardNum;
            }
            else
            {
                RedEnvelopeWarController.singleAllLearningCoin += awardNum;
            }

            awardIconNum.GetComponent<Text>().text = string.Format("+{0}", awardNum);
            MonoSinglton<AudioManager>.Instance.PlayCommonAudio("red_rain_item_click");
        }
        else
        {
            getClickEmpty();
        }
    }

    void getClickEmpty()
    {
        // Loops the "click-no" animation on the effect and shows "+0"; nothing is added to the
        // shared totals.
        redEffect.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "click-no", true);
        awardIconNum.GetComponent<Text>().text = "+0";
        awardIcon.SetActive(false);
        MonoSinglton<AudioManager>.Instance.PlayCommonAudio("red_rain_item_empty");
    }

    /// <summary>
    /// Lane use is tracked in the shared trackIntervalTime dictionary keyed by lane index, so items
    /// spread across lanes before any lane repeats.
    /// </summary>
    void StartDrop()
    {
        var canvasScale = gameObject.GetComponentInParent<Canvas>().transform.localScale;
        if (transform == null)
        {
            return;
        }

        int trackCount = _currentRedConfig.trackNum;
        // Lane width in canvas units. For example, a 1080-pixel-wide screen at canvas scale 1 with
        // 5 lanes gives 216 units per lane. Lane indices then run from -2 to 2, so posX is between
        // -432 and 432 around the centre. An even count such as 4 gives indices -2 to 1, whose
        // lanes sit half a lane to the right, at -1.5 to 1.5 lane widths.
        float singSpace = Screen.width / canvasScale.x / trackCount;
        int harfTrack = trackCount / 2;
        int startNum = -harfTrack;
        int endNum = trackCount - harfTrack;
        int index = UnityEngine.Random.Range(startNum, endNum);
        // Once every lane has been used, the record is cleared and a new round of lanes begins.
        if (RedEnvelopeWarController.trackIntervalTime.Count >= _currentRedConfig.trackNum)
        {
            RedEnvelopeWarController.trackIntervalTime.Clear();
        }

        if (!RedEnvelopeWarController.trackIntervalTime.ContainsKey(index))
        {
            RedEnvelopeWarController.trackIntervalTime[index] = DateTime.Now;
        }
        else
        {
            // When the rolled lane was already used, the loop keeps the highest-index free lane it
            // finds; the stored time is only written here, and keys alone decide lane choice.
            if (RedEnvelopeWarController.trackIntervalTime.Count < _currentRedConfig.trackNum)
            {
                for (int i = startNum; i < endNum; i++)
                {
                    if (!RedEnvelopeWarController.trackIntervalTime.ContainsKey(i))
                    {
                        index = i;
                    }
                }
            }

            RedEnvelopeWarController.trackIntervalTime[index] = DateTime.Now;
        }

        var posX = singSpace * (index + harfTrack - (trackCount - 1) / 2f);
        RectTransform rectTransform = transform.GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(posX, rectTransform.anchoredPosition.y);
        // Moving to minus screen height plus two item heights takes the item fully below the
        // screen; with SetSpeedBased the speed value is a rate, so travel time grows with
        // distance.
        var endPos = Screen.height + rectTransform.rect.height * 2;
        transform.DOLocalMoveY(-endPos, _currentRedConfig.speed).SetSpeedBased().SetEase(Ease.Linear)
            .onComplete = () => { Destroy(transform.gameObject); };
    }
}
