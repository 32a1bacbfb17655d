/*
 * Plays a clip once on the audio source of the instance that last ran Awake, shared through a
 * static field.
 */
using UnityEngine;

/// <summary>
/// 音效管理：在游戏的音源上播放一次音效，音量由设置界面调节
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager _instance;

    public AudioSource audioSource;

    private void Awake()
    {
        _instance = this;
    }

    public static void PlayOne(AudioClip clip)
    {
        _instance.audioSource.PlayOneShot(clip);
    }
}
