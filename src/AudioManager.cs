/*
 * Plays audio on the AudioSource attached to this object, from one of three sources: a clip passed
 * in directly, a clip loaded by name from the YooAsset package, or an MPEG clip downloaded from a
 * URL. Loading by name and downloading both run as coroutines that hand the clip to the source
 * once it is ready. A repeating playback coroutine is stored in audioCoroutine so that stopPlay
 * can end it together with the source. The source is fetched in Start, so the play methods rely on
 * Start having run first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using YooAsset;

[RequireComponent(typeof(AudioSource))]
public class AudioManager : MonoSinglton<AudioManager>
{
    private AudioSource audioSource;
    private Coroutine audioCoroutine;


    /// <summary>
    /// Loads the named clip asynchronously and then plays it once through PlayAudio.
    /// </summary>
    public void PlayCommonAudio(string audioName, float repeatWaitTime = 0)
    {
        StartCoroutine(PlayClickAudio(audioName, repeatWaitTime));
    }

    /// <summary>
    /// Any clip already loaded is stopped first. A positive repeatWaitTime starts the replay loop,
    /// and zero or less plays the clip once.
    /// </summary>
    public void PlayAudio(AudioClip audioClip, float repeatWaitTime = 0)
    {
        if (audioSource && audioSource.clip)
        {
            stopPlay();
        }
        audioSource.clip = audioClip;
        if (repeatWaitTime > 0) {
            audioCoroutine = StartCoroutine(PlayAudioWithDelay(repeatWaitTime));
        }else {
            this.audioSource.Play();
        }
    }

    public void PlayOnlineAudio(string audioUrl)
    {
        if (audioSource && audioSource.clip)
        {
            stopPlay();
        }
        StartCoroutine(PlayAudioClipFromURL(audioUrl));
    }
    /// <summary>
    /// Returns without doing anything until Start has set the source.
    /// </summary>
    public void stopPlay()
    {
        if (this.audioSource == null)
        {
            return;
        }
        this.audioSource.Stop();
        if (audioCoroutine != null)
        {
            StopCoroutine(audioCoroutine);
        }
    }

    private void Start()
    {
        this.audioSource = this.GetComponent<AudioSource>();
    }

    /// <summary>
    /// Runs until it is stopped. Each pass plays the clip, waits for the clip's length, waits five
    /// more seconds, then starts again.
    /// </summary>
    private IEnumerator PlayAudioWithDelay(float waitTime)
    {
        while (true)
        {
            audioSource.Play();
            yield return new WaitForSeconds(audioSource.clip.length);
            yield return new WaitForSeconds(5);
        }
    }

    private IEnumerator PlayClickAudio(string audioSourceName, float repeatWaitTime)
    {
        var handle = GameConfig.package.LoadAssetAsync<AudioClip>(audioSourceName);
        yield return handle;
        var audioClip = handle.AssetObject as AudioClip;
        PlayAudio(audioClip, 0);
    }

    private IEnumerator PlayAudioClipFromURL(string url)
    {
        using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(url, AudioType.MPEG))
        {
            // 发送请求
            yield return www.SendWebRequest();

            // 检查是否错误
            if (www.result != UnityWebRequest.Result.Success)
            {
                // On failure only the error is logged, and the clip that was playing stays
                // stopped.
                Debug.Log(www.error);
            }
            else
            {
                // 获取音频片段
                AudioClip clip = DownloadHandlerAudioClip.GetContent(www);

                // 分配给AudioSource并播放
                audioSource.clip = clip;
                audioSource.Play();
            }
        }
    }
    /// <summary>
    /// Clears the shared Instance when this object is destroyed.
    /// </summary>
    public void OnDestroy()
    {
        Instance = null;
    }
}
