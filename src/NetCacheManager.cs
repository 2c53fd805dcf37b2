/*
 * Keeps at most one pending payload per supported cache type, stored under that type's string
 * name, and resends it when asked. AddCache overwrites any payload already held,
 * SendCacheNetWithKeyType or SendAllCache start a resend, and ReSubmitVoice removes the entry only
 * after a successful upload of that same payload. The voice submit type is the only one mapped, so
 * every resend path ends in the voice upload.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniFramework.Singleton;



public class NetCacheManager : MonoSinglton<NetCacheManager>
{
    public enum CacheKeyType
    {
        CacheKeyType_VoiceSubmit = 1,    // 发送语音信息
    }

    private Dictionary<string, string> cacheDict;
    private Dictionary<CacheKeyType, string> supportCacheKeyDic;

    public NetCacheManager()
    {
        cacheDict = new Dictionary<string, string>();

        // Every public method looks types up here by indexer, so a cache type must be added to
        // this map before it can be cached or sent.
        supportCacheKeyDic = new Dictionary<CacheKeyType, string>()
        {
{ CacheKeyType.CacheKeyType_VoiceSubmit, "voiceSubmit" },
        };
    }


    public void AddCache(CacheKeyType cacheKeyType, String paramsString)
    {

        string key = supportCacheKeyDic[cacheKeyType];
        if (String.IsNullOrEmpty(key))
        {
            return;
        }

        // A second add for the same type replaces the earlier payload, so only the latest one is
        // ever resent.
        if (cacheDict.ContainsKey(key))
        {
            cacheDict[key] = paramsString;
        }
        else
        {
            cacheDict.Add(key, paramsString);
        }
        

    }

    public void RemoveCache(string key)
    {
        if (cacheDict.ContainsKey(key))
        {
            cacheDict.Remove(key);
        }
    }

    public void SendCacheNetWithKeyType(CacheKeyType cacheKeyType)
    {
        string key = supportCacheKeyDic[cacheKeyType];
        if (cacheDict.ContainsKey(key))
        {
            if (key == supportCacheKeyDic[CacheKeyType.CacheKeyType_VoiceSubmit])
            {
                ReSubmitVoice();
            }
        }
    }

    public void SendAllCache()
    {
       
        foreach (var item in cacheDict)
        {
            if (item.Key == supportCacheKeyDic[CacheKeyType.CacheKeyType_VoiceSubmit])
            {
                ReSubmitVoice();
            }
        }
    }

    private void ReSubmitVoice()
    {
        string key = supportCacheKeyDic[CacheKeyType.CacheKeyType_VoiceSubmit];
        string payload = cacheDict[key];
        RaceTrougNet.RaceTroughVoiceRecSubmit_cs(payload, success =>
        {
            // The entry is dropped only on success, and only while it is still the payload sent: a
            // newer one added meanwhile stays for the next resend, as does a failed upload.
            if (success && cacheDict.TryGetValue(key, out string cached) && cached == payload)
            {
                RemoveCache(key);
            }
        });
    }

}
