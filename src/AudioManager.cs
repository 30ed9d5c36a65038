/*
 * Keeps one persistent AudioManager across scenes, reached through the static Instance. It holds a
 * background music source and a separate effects source, which other scripts use for one-shot
 * clips, a single assigned clip and random button sounds.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    [SerializeField] AudioSource bgSource;

    [SerializeField] AudioSource effectSource;

    [SerializeField] AudioClip[] btnAudios;

    private void Awake()
    {
        // The first instance survives scene loads, and any later copy is destroyed at once, so
        // Instance keeps pointing at the first one.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }

    public void ReplayBgm()
    {
        bgSource.Stop();
        bgSource.Play();
    }

    public void PlayBgm() => bgSource.Play();

    public void PauseBgm() => bgSource.Pause();

    /// <summary>
    /// 播放音频
    /// </summary>
    /// <param name="clip">目的音频</param>
    public void PlayEffect(AudioClip clip,bool isShot = true ,float volume = 1)
    {
        effectSource.volume = volume;
        if (isShot)
        {
            effectSource.PlayOneShot(clip);
        }
        else
        {
            // The clip is assigned and replayed only when it differs, so callers can invoke this
            // every frame, as GM.Update does, without restarting the sound. StopEffect clears clip
            // so that the next call plays again.
            if (effectSource.clip != clip)
            {
                effectSource.clip = clip;
                effectSource.Play();
            }
        }
    }

    /// <summary>
    /// 结束音频
    /// </summary>
    public void StopEffect()
    {
        effectSource.Stop();
        effectSource.clip = null;
    }

    public void PlayBtnAudio() => effectSource.PlayOneShot(btnAudios[Random.Range(0, btnAudios.Length)]);
}
