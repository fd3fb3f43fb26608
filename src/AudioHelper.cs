using UnityEngine;

/// <summary>
/// Plays one-shot sounds on short-lived objects and the looping music on one kept object.
/// </summary>
public static class AudioHelper
{
    public enum Type
    {
        Audio
    }

    private static AudioSource music;

    public static void CreatePlayAudioObject(AudioClip clip)
    {
        CreatePlayAudioObject(Type.Audio, clip, 1f);
    }

    public static void CreatePlayAudioObject(Type type, AudioClip clip, float volume)
    {
        if (clip == null)
        {
            return;
        }
        GameObject go = new GameObject("Audio_" + clip.name);
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume;
        source.Play();
        Object.Destroy(go, clip.length + 0.1f);
    }

    /// <summary>
    /// The same clip already playing goes on; another clip replaces it.
    /// </summary>
    public static void PlayMusic(AudioClip clip)
    {
        if (clip == null || (music != null && music.clip == clip))
        {
            return;
        }
        if (music == null)
        {
            GameObject go = new GameObject("Music");
            Object.DontDestroyOnLoad(go);
            music = go.AddComponent<AudioSource>();
            music.loop = true;
        }
        music.clip = clip;
        music.volume = BaseManager.musicVolume;
        music.Play();
    }
}
