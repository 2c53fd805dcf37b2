/*
 * Plays named audio clips loaded asynchronously from the YooAsset package, giving each name its
 * own AudioSource on this object. RacePlayAudio starts a PlayAudio coroutine and records it by
 * name, so StopAudio can stop both the playing source and a load still in progress. The asset
 * handle for each name is kept until the next load for that name replaces it. Instance is set in
 * Awake, so callers must run after it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using YooAsset;
public class RaceAudioManager : MonoBehaviour
{

    public static RaceAudioManager Instance;

    private Dictionary<string, AudioSource> audios = new Dictionary<string, AudioSource>();
    /// <summary>
    /// Holds only the latest coroutine per name. An earlier coroutine for the same name keeps
    /// running but is no longer reachable from StopAudio.
    /// </summary>
    private Dictionary<string, IEnumerator> audioEnumerators = new Dictionary<string, IEnumerator>();
    private Dictionary<string, AssetOperationHandle> clipHandles = new Dictionary<string, AssetOperationHandle>();
    private void Awake()
    {
        Instance = this;
    }


    public void RacePlayAudio(string audioName,  bool isLoop = false)
    {
        audioEnumerators[audioName] = PlayAudio(audioName,  isLoop);
        StartCoroutine(audioEnumerators[audioName]);
    }


    IEnumerator<object> PlayAudio(string audioName,  bool isLoop = false)
    {
        AudioSource audioSource;
        if (audios.ContainsKey(audioName))
        {
            audioSource = audios[audioName];
        }
        else 
        {
            audioSource = gameObject.AddComponent<AudioSource>();
            audios[audioName] = audioSource;
        }

        AssetOperationHandle handle = GameConfig.package.LoadAssetAsync<AudioClip>(audioName);
        // Yielding the handle suspends the coroutine until the asynchronous load finishes.
        yield return handle;
        audioSource.clip = handle.AssetObject as AudioClip;
        // The source now holds this load's clip, so the name's earlier handle is released.
        if (clipHandles.TryGetValue(audioName, out var oldHandle))
        {
            oldHandle.Release();
        }
        clipHandles[audioName] = handle;
        audioSource.loop = isLoop;
        audioSource.Play();
    }


    public void StopAudio(string audioName="")
    {
        // An empty or omitted name does nothing.
        if (string.IsNullOrEmpty(audioName))
        {
            return;
        }
        audios.TryGetValue(audioName, out var audioSorce);
        if (audioSorce != null)
        {
            audioSorce.Stop();
        }
        if (audioEnumerators.TryGetValue(audioName, out var audioEnumerator) && audioEnumerator != null)
        {
            StopCoroutine(audioEnumerator);
        }
    }

    public void PlayBoatClip()
    {
    }

    public void StopBoatClip()
    {
    }
}
