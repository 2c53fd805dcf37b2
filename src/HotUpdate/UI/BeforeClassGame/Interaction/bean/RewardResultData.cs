/*
 * Carries what a result panel needs: a key that the callback uses to recognise this request, the
 * type of panel to open, and the rewards to show.
 */
using System.Collections.Generic;
using BeforeClassGame.Interaction.bean;
using HotUpdate.UI.BeforeClassGame.Interaction.bean;
using UnityEngine;

namespace HotUpdate.UI.BeforeClassGame.Interaction.bean
{
    public class RewardResultData {

        public string key; // 回调标识
        public int type = 0; // 打开UI类型 0"奖励",1"排行榜",2"国家课程|学情",3"知识馆展馆",4"知识馆展品"
        /// <summary>
        /// May be empty when there are no rewards; the constructor stores the caller's list
        /// reference as given.
        /// </summary>
        public List<global::BeforeClassGame.Interaction.bean.RewordInfo> rewordInfos;

        public RewardResultData(string key, int type, List<global::BeforeClassGame.Interaction.bean.RewordInfo> rewordInfos) {
            this.key = key;
            this.type = type;
            this.rewordInfos = rewordInfos;
        }
    }
}
