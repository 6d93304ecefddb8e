using UnityEngine;

/// <summary>
/// The game's music and sounds. There is no sound device in this build: what would play is kept and
/// printed.
/// </summary>
public static class AudioManager
{
    public static bool isActionMusicPlaying { get; private set; }

    public static void PlayActionMusic()
    {
        if (!isActionMusicPlaying)
            Debug.Log("AudioManager: action music on");
        isActionMusicPlaying = true;
    }

    public static void StopActionMusic()
    {
        if (isActionMusicPlaying)
            Debug.Log("AudioManager: action music off");
        isActionMusicPlaying = false;
    }

    public static void PlaySound(string sound)
    {
        Debug.Log("AudioManager: sound " + sound);
    }
}
