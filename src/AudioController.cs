/*
 * Init reads the mute flag from PlayerPrefs key GAME_MUTED, where 1 means muted and any other
 * value or no key means sound on, and mutes the looping music source to match; ToggleNoAudio flips
 * the flag, saves it and updates the source. Muted music keeps playing silently, while muted
 * effects are not played at all. ChangeSoundtrack picks the menu clip for Soundtrack.Menu and the
 * game clip for any other value.
 */
using UnityEngine;

/// <summary>
/// Plays the soundtrack on a looping source and the game's sound effects at a point; the mute
/// state is kept in PlayerPrefs.
/// </summary>
public class AudioController : Singleton<AudioController>
{
    protected AudioController(){}

    public  AudioSource     musicSource;
    public  AudioClip       menuSoundtrack;
    public  AudioClip       gameSoundtrack;

    public  AudioClip       colisaoClip;
    public  AudioClip       colisaoLateralClip;
    public  AudioClip       rasteiraClip;
    public  AudioClip       puloClip;
    public  AudioClip       puloMolaClip;

    private bool            isMuted;

    public void Init ()
    {
        isMuted = PlayerPrefs.GetInt ("GAME_MUTED", 0) == 1;
        musicSource.loop = true;
        musicSource.mute = isMuted;
    }

    public void ChangeSoundtrack (Soundtrack soundtrack)
    {
        AudioClip clip = soundtrack == Soundtrack.Menu ? menuSoundtrack : gameSoundtrack;
        // The music restarts only when the soundtrack changes.
        if (musicSource.clip == clip)
            return;

        musicSource.clip = clip;
        musicSource.Play ();
    }

    public void PlayGameAudio (GameAudioClip gameAudioClip, Vector3 position)
    {
        if (isMuted)
            return;

        AudioClip clip = null;
        // Every GameAudioClip value has its own case and clip field.
        switch (gameAudioClip)
        {
            case GameAudioClip.Colisao:
                clip = colisaoClip;
                break;
            case GameAudioClip.ColisaoLateral:
                clip = colisaoLateralClip;
                break;
            case GameAudioClip.Rasteira:
                clip = rasteiraClip;
                break;
            case GameAudioClip.Pulo:
                clip = puloClip;
                break;
            case GameAudioClip.PuloMola:
                clip = puloMolaClip;
                break;
        }
        AudioSource.PlayClipAtPoint (clip, position);
    }

    public void ToggleNoAudio ()
    {
        isMuted = !isMuted;
        PlayerPrefs.SetInt ("GAME_MUTED", isMuted ? 1 : 0);
        musicSource.mute = isMuted;
    }

    public bool IsGameMuted ()
    {
        return isMuted;
    }
}
