/*
 * Effects go through PlayOneShot, so several can sound at once on one source. Music and the
 * bunny's steps loop until they are stopped. Start takes the mute flags from
 * SavingScript.instance, which must be set by then. Muting leaves a source playing silently rather
 * than stopping it, and the effects setting covers the steps source too.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the music and the sound effects. It lives on the boot scene's managers object; one source
/// plays the music, one the effects and one loops the bunny's steps on the map.
/// </summary>
public class SoundManager : MonoBehaviour
{
    #region Instance
    static SoundManager instance = null;

    public static SoundManager Instance
    {
        get
        {
            return instance;
        }
    }
    #endregion

    [SerializeField] private AudioSource source_music;
    [SerializeField] private AudioSource source_sfx;
    [SerializeField] private AudioSource source_bunnySteps;

    [SerializeField] private List<AudioClip> musics;

    [Header("Sounds")]
    [SerializeField] private AudioClip sound_button;
    [SerializeField] private AudioClip sound_otherIconDrop;
    [SerializeField] private AudioClip sound_otherIconAdd;
    [SerializeField] private AudioClip sound_collectCoin;
    [SerializeField] private AudioClip sound_collectStar;
    [SerializeField] private AudioClip sound_collectCarrot;
    [SerializeField] private AudioClip sound_levelFinish;
    [SerializeField] private AudioClip sound_lever;
    [SerializeField] private AudioClip sound_pickLevel;
    [SerializeField] private AudioClip sound_starsFillUp;

    /// <summary>
    /// The value -1 means no music has been picked yet, so the first assignment of any valid index
    /// always starts playback.
    /// </summary>
    private int actualMusic = -1;

    /// <summary>
    /// Index into the music list; setting another index changes the music to it.
    /// </summary>
    public int musicToPlay
    {
        get { return actualMusic; }
        set
        {
            // Setting the same index again restarts the clip only if the source has stopped. For
            // example, after StopMusic, setting musicToPlay to 2 while 2 is current plays it again
            // from the start.
            if (value != actualMusic || !source_music.isPlaying)
            {
                actualMusic = value;
                source_music.clip = musics[value];
                source_music.loop = true;
                source_music.Play();
            }
        }
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // The values 1 and 0 come from SavingScript's Awake, which has run before any Start. A 1
        // means muted.
        MuteMusic(SavingScript.instance.musicMuted == 1);
        MuteSFX(SavingScript.instance.sfxMuted == 1);
    }

    public void StopMusic()
    {
        source_music.Stop();
    }

    public void MuteMusic(bool _mute)
    {
        // Muting silences the source without stopping it, so unmuting goes on from wherever the
        // music has got to.
        source_music.mute = _mute;
    }

    public void MuteSFX(bool _mute)
    {
        source_sfx.mute = _mute;
        // The steps loop follows the effects setting, not the music setting.
        source_bunnySteps.mute = _mute;
    }

    public void ButtonSound()
    {
        // PlayOneShot layers the clip over whatever the effects source is already playing, so
        // quick button presses overlap instead of cutting each other off.
        source_sfx.PlayOneShot(sound_button);
    }

    public void OtherIconDropSound()
    {
        source_sfx.PlayOneShot(sound_otherIconDrop);
    }

    public void OtherIconAddSound()
    {
        source_sfx.PlayOneShot(sound_otherIconAdd);
    }

    public void CollectCoinSound()
    {
        source_sfx.PlayOneShot(sound_collectCoin);
    }

    public void CollectStarSound()
    {
        source_sfx.PlayOneShot(sound_collectStar);
    }

    public void CollectCarrotSound()
    {
        source_sfx.PlayOneShot(sound_collectCarrot);
    }

    public void LevelFinishSound()
    {
        source_sfx.PlayOneShot(sound_levelFinish);
    }

    public void LeverSound()
    {
        source_sfx.PlayOneShot(sound_lever);
    }

    public void PickLevel()
    {
        source_sfx.PlayOneShot(sound_pickLevel);
    }

    public void StarsFillUpSound()
    {
        source_sfx.PlayOneShot(sound_starsFillUp);
    }

    public void StartBunnyMovementSound_Map()
    {
        // The steps loop until StopBunnyMovementSound_Map. Calling Play while they sound restarts
        // them from the beginning.
        source_bunnySteps.loop = true;
        source_bunnySteps.Play();
    }

    public void StopBunnyMovementSound_Map()
    {
        source_bunnySteps.Stop();
    }
}
