/*
 * Plays music and sound effects by Resources path from one persistent object. Play looks the path
 * up in a static clip cache and loads it through GetAudioClip on a miss; looping requests go to
 * the single music source and all others to a pool of effect sources. Awake creates every source
 * on the surviving instance, so playback calls must come after it.
 */
using System.Collections.Generic;
using UnityEngine;
using VelriNex;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    AudioSource BGMsource;
    public AudioClip[] BGM;
    public AudioClip[] SE;
    public AudioClip[] Voice;
    public SoundVolume volume = new SoundVolume();

    AudioSource[] SEsources = new AudioSource[5];
    AudioSource[] VoiceSources = new AudioSource[4];

    public static BigDecimal soundAmountSize = 0;

    /// <summary>
    /// Shared across instances; a null entry marks a path as reserved but not loaded, and Play only
    /// logs for such a path.
    /// </summary>
    static Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

    public void Play(string path, bool isLoop, bool isOverWrite = false)
    {
        //存在して取得中じゃなければ流す
        if (isOverWrite == false && clips.ContainsKey(path) == true)
        {
            if (clips[path] == null)
            {
                Debug.Log("読み込み中:" + path);
            }
            else
            {
                if (isLoop == true)
                {
                    PlayBGM(path);
                }
                else
                {
                    PlaySE(path);
                }
                return;
            }
        }

        //読み込み呼んで再生
        GetAudioClip(path, isLoop);
    }

    void GetAudioClip(string path, bool isLoop)
    {
        if (clips.ContainsKey(path) == false)
        {
            clips.Add(path, null);
        }

        AudioClip candidate;
        // Resources.Load is synchronous, so the null placeholder is replaced within this same
        // call, and the clip is renamed to its path.
        candidate = Resources.Load(path) as AudioClip;
        candidate.name = path;

        clips[path] = candidate;

        if (isLoop == true)
        {
            PlayBGM(path);
        }
        else
        {
            PlaySE(path);
        }
    }

    void Awake()
    {
        if (instance != null)
        {
            Destroy(this.gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
            BGMsource = this.gameObject.AddComponent<AudioSource>();
            BGMsource.loop = true;
            for (int i = 0; i < SEsources.Length; i++)
            {
                SEsources[i] = this.gameObject.AddComponent<AudioSource>();
            }
            for (int i = 0; i < VoiceSources.Length; i++)
            {
                VoiceSources[i] = this.gameObject.AddComponent<AudioSource>();
            }
        }
    }


    //================================================================================
    /// <summary>
    /// BGMを再生する
    /// </summary>
    /// <param name="key">Key.</param>
    public void PlayBGM(string key)
    {
        //同じBGMが再生中なら何もしない
        if (BGMsource.clip == clips[key])
        {
            return;
        }

        // Only a different clip stops and restarts the music, so a repeated request for the
        // current track keeps playing where it is.
        BGMsource.Stop();
        BGMsource.clip = clips[key];
        BGMsource.Play();
    }

    /// <summary>
    /// BGMを止める
    /// </summary>
    public void StopBGM()
    {
        BGMsource.Stop();
        BGMsource.clip = null;
    }

    //================================================================================
    //SEを再生する
    public void PlaySE(string key)
    {
        // Uses the first of the five effect sources that is idle; when all five are busy, the
        // effect is dropped.
        foreach (AudioSource s in SEsources)
        {
            if (s.isPlaying == false)
            {
                s.clip = clips[key];
                s.Play();
                return;
            }
        }
    }

    //SEを停止する
    public void StopSE()
    {
        foreach (AudioSource s in SEsources)
        {
            s.Stop();
            s.clip = null;
        }
    }
}
