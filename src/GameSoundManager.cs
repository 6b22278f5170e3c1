using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds by name (clips under Resources/Sounds), one-shots through one
/// AudioSource and each loop through its own. It is made on first use and lives across scenes;
/// nothing plays while the player has muted the sound (UserData.audio off).
/// </summary>
public class GameSoundManager : MonoBehaviour
{
    private static GameSoundManager ins;

    public static GameSoundManager _Ins
    {
        get
        {
            if (ins == null)
            {
                GameObject obj = new GameObject("GameSoundManager");
                DontDestroyOnLoad(obj);
                ins = obj.AddComponent<GameSoundManager>();
            }
            return ins;
        }
    }

    private AudioSource soundSource;
    private Dictionary<string, AudioSource> loopSources = new Dictionary<string, AudioSource>();

    void Awake()
    {
        soundSource = gameObject.AddComponent<AudioSource>();
    }

    private bool Muted
    {
        get { return UserData.instance != null && !UserData.instance.audio; }
    }

    private AudioClip GetClip(string name)
    {
        return Resources.Load<AudioClip>("Sounds/" + name);
    }

    public void PlaySound(string name, float volume = 1f)
    {
        if (Muted)
        {
            return;
        }
        soundSource.PlayOneShot(GetClip(name), volume);
    }

    /// <summary>
    /// Starts or stops a looping sound; each name loops once at most.
    /// </summary>
    public void PlaySoundLoop(string name, bool on)
    {
        if (!loopSources.ContainsKey(name))
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.clip = GetClip(name);
            source.loop = true;
            loopSources.Add(name, source);
        }
        if (on && !Muted)
        {
            if (!loopSources[name].isPlaying)
            {
                loopSources[name].Play();
            }
        }
        else
        {
            loopSources[name].Stop();
        }
    }

    public void PlayShootSound(string name)
    {
        PlaySound(name);
    }
}
