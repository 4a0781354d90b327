/*
 * Plays sound effects and music, and keeps their on/off switches in saved preferences. Setup waits
 * for the unit-pool load event. Initialize then reads both flags from PrefsManager, applies them
 * to the audio sources, starts the birds loop and indexes the clips by name for the string
 * overloads of PlaySingle. Effects play on the first idle source in gameSounds; when all are busy,
 * a clip priority from AudioNames decides which playing source, if any, is taken over.
 */
using System.Collections.Generic;
using Facebook.Unity;
using SaveManagerNamespace;
using UnityEngine;
using UnityEngine.Serialization;

[RequireComponent(typeof(AudioNames))]

public class SoundManager : MonoBehaviour
{
    public AudioSource musicSource;                 // Drag a reference to the audio source which will play the music.
    public AudioSource birdsSource;                 // Drag a reference to the audio source which will play the Birds sound effects

    public AudioSource[] gameSounds;                    //Drag a reference to the audio source which will play the sound effects.
    public List<AudioClip> audioClipArray;

    bool _playSoundEfx; 
    bool _playSoundMusic; 
    bool _playSound;

    /// <summary>
    /// The setter does nothing unless birdsSource is assigned; otherwise it mutes or unmutes every
    /// effect source and the birds source, and saves the flag.
    /// </summary>
    public bool IsPlaySoundEfx
    {
        get => _playSoundEfx;

        set
        {
            if (birdsSource != null)
            {
                _playSoundEfx = value;
                foreach (var VARIABLE in gameSounds)
                {
                    VARIABLE.mute = !_playSoundEfx;
                }

                birdsSource.mute = !_playSoundEfx;
                PrefsManager.SetObj(PrefsTypes.PlaySoundEfx, _playSoundEfx ? ENABLED : DISABLED);
            }
        }
    }
    public bool IsPlaySoundMusic
    {
        get => _playSoundMusic;

        // Turning music off disables the AudioSource component; Play is called either way, so
        // turning it on restarts the track.
        set
        {
            if(musicSource != null)
            {
                _playSoundMusic = value;
                musicSource.enabled = _playSoundMusic;
                PrefsManager.SetObj(PrefsTypes.PlaySoundMusic, _playSoundMusic ? ENABLED : DISABLED);
                musicSource.Play();
            }
        }
    }

    public bool IsPlaySound
    {
        get => _playSound;

        // Sets both switches through their properties, which also saves both preferences.
        set
        {
            _playSound = value;
            IsPlaySoundEfx = _playSound;
            IsPlaySoundMusic = _playSound;
        }
    }
    
    private static SoundManager instance = null;
    public static SoundManager Instance
    {
        get
        {
            if (instance == null) instance = FindObjectOfType<SoundManager>();
            return instance;
        }
    }

    /// <summary>
    /// Names that Initialize did not index are ignored.
    /// </summary>
    public void PlaySingle(string clip)
    {
        if (AudioClips.ContainsKey(clip))
        {
            PlaySingle(AudioClips[clip]);
        }
    }

    public void PlaySingle(string clip, bool isVolumeLow = false)
    {
        if (AudioClips.ContainsKey(clip))
        {
            PlaySingle(AudioClips[clip], isVolumeLow);
        }
    }

    //Play a single clip through the sound effects source.
    public void PlaySingle(AudioClip clip, bool isVolumeLow = false)
    {
        var playSource = new AudioSource();
        // First pass: each source gets volume 0.1 when isVolumeLow, otherwise idle sources are
        // reset to 1, and the first idle source plays the clip.
        foreach (var efxSource in gameSounds)
        {
            if (isVolumeLow)
            {
                efxSource.volume = 0.1f;
            }
            else if (!efxSource.isPlaying)
            {
                efxSource.volume = 1;
            }
            
            if (!efxSource.isPlaying)
            {
                playSource = efxSource;
                playSource.clip = clip;
                playSource.PlayOneShot(clip);
                return;
            }
        }

        // Every source is busy here; a priority of 0 means the clip never interrupts another.
        int newPrior = audioNames.GetAudioPriority(clip.name);
        // minPrior starts at the new clip's priority, so only sources playing something of lower
        // priority become candidates.
        int minPrior = newPrior;
        if (newPrior == 0) return;

        // check if there no sound with such priority
        foreach (var efxSource in gameSounds)
        {
            if (isVolumeLow)
            {
                efxSource.volume = 0.1f;
            }
            else if (!efxSource.isPlaying)
            {
                efxSource.volume = 1;
            }
            if (newPrior == audioNames.GetAudioPriority(efxSource.clip.name))
            {
                playSource = efxSource;
                playSource.clip = clip;
                playSource.PlayOneShot(clip);
                
                return;
            }
            
            // find finding source which currently plays sound with minimal priority
            if (minPrior > audioNames.GetAudioPriority(efxSource.clip.name))
            {
                playSource = efxSource;
                minPrior = audioNames.GetAudioPriority(efxSource.clip.name);
            }
        }
        
        // Example: new priority 3 with sources playing priorities 5, 2 and 1 finds no equal match,
        // moves minPrior to 2 and then 1, and the source playing priority 1 takes the clip; if
        // every playing priority were 4 or more, nothing plays.
        if (minPrior < newPrior)
        {
            playSource.clip = clip;
            playSource.PlayOneShot(clip);
        }
    }
    
    private Dictionary<string, AudioClip> AudioClips = new Dictionary<string, AudioClip>();
    private AudioNames audioNames;

    /// <summary>
    /// Saved values use 0 for on and 1 for off.
    /// </summary>
    private const int ENABLED = 0;
    private const int DISABLED = 1;
    
    void Awake()
    {
        Subscribe();
    }

    void Subscribe()
    {
        UnitPool.OnAllUnitsLoad += Initialize;
    }

    void Unscribe()
    {
        UnitPool.OnAllUnitsLoad -= Initialize;
    }
    
    /// <summary>
    /// Unsubscribes first so it runs once. The flags are set through the properties, which also
    /// write them back to preferences. _playSound is set directly so its setter does not force both
    /// switches to one value. AudioClips.Add throws if two clips share a name.
    /// </summary>
    private void Initialize()
    {
        Unscribe();
        audioNames = GetComponent<AudioNames>();
        
        var sEfxInt = (int)PrefsManager.GetObj(PrefsTypes.PlaySoundEfx);
        var sMusicInt = (int)PrefsManager.GetObj(PrefsTypes.PlaySoundMusic);

        IsPlaySoundEfx = sEfxInt == ENABLED;
        IsPlaySoundMusic = sMusicInt == ENABLED;

        _playSound = IsPlaySoundEfx || IsPlaySoundMusic;
        
        if (birdsSource != null) birdsSource.Play();

        AudioClips = new Dictionary<string, AudioClip>();
        if (audioClipArray != null)
        {
            foreach (var VARIABLE in audioClipArray)
            {
                AudioClips.Add(VARIABLE.name, VARIABLE);
            }
        }
    }

    [ContextMenu("Update Audio List")]
    public void LoadAudioClips()
    {
    }
}
