using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sound: there is no sound device here, so it keeps what would play (the song, whether it is
/// paused or muted, and each one-shot) and plays nothing.
/// </summary>
public class AudioManager
{
    public const string SAYBYELULLYBY = "SayByeLullyby";

    public string currentSong;
    public bool paused;
    public bool muted;
    public List<string> oneShots = new List<string>();

    public void PlayOneShot(string sound)
    {
        oneShots.Add(sound);
    }

    public void PlayMidHall()
    {
        PlaySong("MidHall");
    }

    public void PauseMusic()
    {
        paused = true;
    }

    /// <summary>
    /// Each scene has its own song, named as the scene.
    /// </summary>
    public void UpdateMusic(string scene)
    {
        PlaySong(scene);
    }

    public void ClearMusicState()
    {
        currentSong = null;
        paused = false;
    }

    public void ForcePlaySong(AudioClip clip)
    {
        PlaySong(clip == null ? null : clip.name);
    }

    public void ForcePlaySong(string song)
    {
        PlaySong(song);
    }

    public void Mute()
    {
        muted = !muted;
    }

    void PlaySong(string song)
    {
        currentSong = song;
        paused = false;
    }
}
