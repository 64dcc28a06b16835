using System;
using UnityEngine;
using UnityEngine.Audio;


public class ManagedMusic : MonoBehaviour
{

    public int _musicLayer;
    public bool _onlyPlayOnce;
    /// <summary>
    /// Negative values are kept as "not set"; how they are read is up to the music manager.
    /// </summary>
    public float _crossfadeTime = -1;
    public float _outroCrossfadeTime = -1;
    public bool _autoStopWhenDone = true; //Should this song stop when the music manager switches to the next track?
    public bool _restartOnPlay = true; //If the same song has to play, should it start from the beginning? False = continue where it left off on play
    public bool _canPlayWhilePaused;
    public AudioMixerGroup _overrideAudioMixerGroup;
    public AudioClip _intro; //An intro SFX that plays at the beginning of the music
    public ManagedMusic _syncPlayTimeWithOtherMusic; //If this song has to start at the same time as another song (so that they stay in sync), set this field to that song

    /// <summary>
    /// -1 means no volume has been saved yet; see SaveInitialVolume.
    /// </summary>
    private float _initialVolume = -1;
    private bool _isQuitting;
    private bool _hasPlayed; //Only used if play once is set true
    private bool _isLoading;
    private bool _hasStarted;
    private Transform _parent;

    void OnValidate()
    {
        // The manager decides when to play, so Unity must never start this source by itself.
        GetComponent<AudioSource>().playOnAwake = false;
        if (_overrideAudioMixerGroup == null)
        {
            String path = gameObject.name;
            Transform bcurrentPareant = transform.parent;
            while (bcurrentPareant != null)
            {
                path = bcurrentPareant.gameObject.name + "/" + path;
                bcurrentPareant = bcurrentPareant.parent;
            }
            Debug.LogWarning("AUDIO - Managed Music Default Mixer USsed: " + path);
        }
    }

    void Awake()
    {
        GetComponent<AudioSource>().playOnAwake = false;
        if (GetComponent<AudioSource>().isPlaying)
            GetComponent<AudioSource>().Stop();

        // Lower number is higher priority, which keeps music from being culled when voices run
        // out.
        GetComponent<AudioSource>().priority = 10;
        foreach (AudioSource source in GetComponents<AudioSource>())
        {
            // Every AudioSource on the object, including ones used for the intro, goes to the same
            // mixer group.
            source.outputAudioMixerGroup = _overrideAudioMixerGroup != null ? _overrideAudioMixerGroup : GameUtil.audioMusic;
        }

        if (_canPlayWhilePaused)
        {
            // Lets this music keep playing, at full listener volume, while AudioListener is
            // paused.
            GetComponent<AudioSource>().ignoreListenerPause = true;
            GetComponent<AudioSource>().ignoreListenerVolume = true;
        }
    }

    void OnApplicationQuit()
    {
        _isQuitting = true;
    }

    private void Start()
    {
        _hasStarted = true;
        StartMusic();
    }

    /// <summary>
    /// Start handles the first activation; this covers later re-enables without starting twice.
    /// </summary>
    void OnEnable()
    {
        if (_hasStarted)
            StartMusic();
    }

    private void StartMusic()
    {
        if (!_hasPlayed || _onlyPlayOnce == false)
        {
            // Subscribed on each start and removed in OnDisable, so enable and disable must stay
            // paired.
            LevelLoader.GetInstance().LevelChanged += LoadingStopMusic;
            GameUtil.MusicManager.StartMusic(this, _musicLayer);
            _hasPlayed = true;
            _isLoading = false;
        }
    }

    public void SaveInitialVolume()
    {
        // Skipped once a non-negative value is stored, so only the first call records the volume.
        if (_initialVolume < 0)  //Some ManagedMusic set their initial volume in the Editor, so we don't want to overwrite it
            _initialVolume = GetComponent<AudioSource>().volume;
    }

    public void PlayMusic()
    {
        if (_intro != null)
        {
            // The loop is scheduled to begin the moment the intro one-shot ends.
            GetComponent<AudioSource>().PlayDelayed(_intro.length);
            GetComponent<AudioSource>().PlayOneShot(_intro);
        }
        else
        {
            GetComponent<AudioSource>().Play();
            if (_syncPlayTimeWithOtherMusic != null)
                GetComponent<AudioSource>().time = _syncPlayTimeWithOtherMusic.GetComponent<AudioSource>().time;
        }
    }

    public void StopMusic()
    {
        // A source that is not playing is stopped rather than paused, so it does not resume from a
        // stale position.
        if (_restartOnPlay || GetComponent<AudioSource>().isPlaying == false)
        {
            GetComponent<AudioSource>().Stop();
        }
        else
        {
            GetComponent<AudioSource>().Pause();
        }
    }

    void OnDisable()
    {
        // During application quit the loader and music manager may already be destroyed.
        if (_isQuitting == false)
        {
            LevelLoader.GetInstance().LevelChanged -= LoadingStopMusic;
            GameUtil.MusicManager.InterruptMusic(this, _musicLayer);
        }
    }

    private void LoadingStopMusic()
    {
        // Music whose stored parent is gone or inactive is stopped when the level changes;
        // otherwise it carries on.
        if (_parent == null || _parent.gameObject.activeInHierarchy == false) //Stop the music when going back if the parent has been deleted
        {
            _isLoading = true;
            GameUtil.MusicManager.StopMusic(this, _musicLayer);
        }
    }

    public void EndMusic()
    {
        // While a level load is stopping the music, the object stays active.
        if (_isLoading == false)
            gameObject.SetActive(false);
    }

    public float initialVolume { get { return _initialVolume; } }
    public Transform initialParent { get { return _parent; } set { _parent = value; } }
}
