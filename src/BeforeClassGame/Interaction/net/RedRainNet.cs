/*
 * Builds a request from the ids GameConfig holds at the moment of the call, serialises it with
 * SaveToString and posts it to a pet honour path through the NetManager singleton. When the raw
 * reply arrives it is parsed into the matching reply class. ProcessSC then receives that object,
 * its stat, code and msg, and two handlers. The first handler hands the parsed object to the
 * caller's callback and the second hands it null. Both methods follow the same path and differ
 * only in the request fields and the path.
 */
using System;
using System.Collections.Generic;
using BeforeClassGame.Interaction.bean;

namespace BeforClassGame.Interaction.net
{
    /// <summary>
    /// Server calls of the lobby's red-envelope rain and of the honour compensation. The callback
    /// gets the reply on success and null on failure.
    /// </summary>
    public static class RedRainNet
    {
        /// <summary>
        /// 直播课宠物资产兑换: exchanges the rewards collected in round index.
        /// </summary>
        public static void PetChange_cs(int index, List<RewordInfo> rewordInfos, Action<PetChangeResp> scCallBack = null)
        {
            // The caller supplies index and rewordInfos, which pass through unchanged. The four
            // ids are copied from GameConfig now, so the request carries whatever those fields
            // hold when PetChange_cs is called.
            PetChangeReq protocol = new PetChangeReq
            {
                stuId = GameConfig.stu_id,
                classId = GameConfig.class_id,
                planId = GameConfig.plan_id,
                bizId = GameConfig.biz_id,
                rewordInfos = rewordInfos,
                index = index
            };
            string protocolMes = protocol.SaveToString();

            MonoSinglton<NetManager>.Instance.SendServerMessage("/puzzle/pregame/honour/petChange", protocolMes,
                (sc) =>
                {
                    // The reply is parsed before ProcessSC runs, because stat, code and msg are
                    // read from the parsed object.
                    PetChangeResp obj = PetChangeResp.CreateFromJSON(sc);
                    MonoSinglton<NetManager>.Instance.ProcessSC(obj, obj.stat, obj.code, obj.msg,
                        (a) =>
                        {
                            // The handler's own argument a is ignored and the caller gets obj, the
                            // object parsed above.
                            scCallBack?.Invoke(obj);
                        },
                        (failMes) =>
                        {
                            // failMes is dropped, so a caller cannot tell one failure from
                            // another. A caller that passed no callback is never told of the
                            // failure at all.
                            scCallBack?.Invoke(null);
                        });
                });
        }

        /// <summary>
        /// 直播课点亮用户能量条补偿奖励: asks for the compensation rewards when the class ends the game.
        /// </summary>
        public static void getHonourCompensate(Action<HonourCompensateResp> scCallBack = null)
        {
            // This request carries only the four ids; it has no round index and no reward list.
            HonourCompensateReq protocol = new HonourCompensateReq
            {
                stuId = GameConfig.stu_id,
                bizId = GameConfig.biz_id,
                planId = GameConfig.plan_id,
                classId = GameConfig.class_id
            };
            string protocolMes = protocol.SaveToString();

            MonoSinglton<NetManager>.Instance.SendServerMessage("/puzzle/pregame/honour/honourCompensate", protocolMes,
                (sc) =>
                {
                    HonourCompensateResp obj = HonourCompensateResp.CreateFromJSON(sc);
                    MonoSinglton<NetManager>.Instance.ProcessSC(obj, obj.stat, obj.code, obj.msg,
                        (a) =>
                        {
                            scCallBack?.Invoke(obj);
                        },
                        (failMes) =>
                        {
                            scCallBack?.Invoke(null);
                        });
                });
        }
    }
}
