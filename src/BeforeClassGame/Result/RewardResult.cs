using System.Collections;
using System.Collections.Generic;
using HotUpdate.UI.BeforeClassGame.Interaction.bean;
using UnityEngine;
using UnityEngine.UI;

namespace BeforeClassGame.Result
{
    /// <summary>
    /// Script of the "RewardResult" prefab. getRewardResultData lays out one RewardSingle tile per
    /// reward (copies of the inactive template rewardSingle, under content). The page closes on
    /// closeBtn or after showTime seconds (0: only the button), sends GameEvent.HideRewardResult
    /// {key} so the opener knows which page closed, and removes itself.
    /// </summary>
    public class RewardResult : MonoBehaviour
    {
        public Transform content;
        public RewardSingle rewardSingle;
        public Button closeBtn;
        public float showTime = 3f;

        private string key;
        private bool closed;

        private void Awake()
        {
            if (rewardSingle != null)
            {
                rewardSingle.gameObject.SetActive(false);
            }
            if (closeBtn != null)
            {
                closeBtn.onClick.AddListener(Close);
            }
        }

        private void getRewardResultData(RewardResultData data)
        {
            if (data == null)
            {
                return;
            }
            key = data.key;
            if (data.rewordInfos != null && rewardSingle != null)
            {
                Transform parent = content != null ? content : rewardSingle.transform.parent;
                foreach (var reward in data.rewordInfos)
                {
                    var tile = Instantiate(rewardSingle.gameObject, parent);
                    tile.SetActive(true);
                    tile.GetComponent<RewardSingle>().getSingleReward(reward);
                }
            }
            if (showTime > 0)
            {
                StartCoroutine(CloseLater());
            }
        }

        private IEnumerator CloseLater()
        {
            yield return new WaitForSeconds(showTime);
            Close();
        }

        private void Close()
        {
            if (closed)
            {
                return;
            }
            closed = true;
            EventManager.instance.SendEvent(GameEvent.HideRewardResult, new List<object> { key ?? "" });
            Destroy(gameObject);
        }
    }
}
