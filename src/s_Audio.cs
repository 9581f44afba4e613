/*
 * Central audio helper that keeps the first instance as a static reference and pushes the saved
 * music and sfx volumes into the mixer at Start and whenever UpdateVolume is called. Its PlaySfx
 * variants decide whether, and with which clip, a given AudioSource restarts. Pause and
 * StopAllSounds act on every AudioSource under the child named Sfx.
 */
using UnityEngine;

public class s_Audio : MonoBehaviour
{
    public static s_Audio instance;
    public TSfxNames sfx;
    public TClips clips;

    public UnityEngine.Audio.AudioMixer mixer;

    void Awake ()
    {
        // Only the first instance to wake becomes instance; later ones keep running but are not
        // referenced here.
        if (instance == null) {
            instance = this;
        }
    }

    void Start ()
    {
        UpdateVolume ();
    }

    public void UpdateVolume ()
    {
        mixer.SetFloat ("musicVolume", s_Common.GetMusicVolume ());
        mixer.SetFloat ("sfxVolume", s_Common.GetSfxVolume ());
    }

    public void PlaySfx (AudioSource sound)
    {
        sound.Play ();
    }

    public void PlaySfx (AudioSource sound, bool multiplyPlays)
    {
        if (multiplyPlays || !sound.isPlaying) {
            sound.Play ();
        }
    }

    /// <summary>
    /// playsOnlyAfter is a fraction of the clip: a playing source restarts only once playback has
    /// passed it, e.g. 0.5 on a 2 s clip restarts from 1 s onward; a zero-length clip counts as
    /// position 0.
    /// </summary>
    public void PlaySfx (AudioSource sound, float playsOnlyAfter)
    {
        if (!sound.isPlaying) {
            sound.Play ();
        } else {
            float _time = sound.time;
            float _length = sound.clip.length;
            float _norm = 0f;
            if (_length > 0f)
                _norm = _time / _length;
            if (_norm >= playsOnlyAfter)
                sound.Play ();
        }
    }

    public void PlaySfx (AudioSource sound, AudioClip iClip)
    {
        sound.clip = iClip;
        sound.Play ();
    }

    public void PlaySfx (AudioSource sound, AudioClip[] randomClip)
    {
        sound.clip = randomClip [UnityEngine.Random.Range (0, randomClip.Length)];
        sound.Play ();
    }

    /// <summary>
    /// With more than one clip, draws until the index differs from excludeIndex, then plays that
    /// clip and returns its index so the caller can pass it back next time to avoid a repeat; with
    /// a single clip the exclusion is ignored.
    /// </summary>
    public int PlaySfx (AudioSource sound, AudioClip[] randomClip, int excludeIndex)
    {
        int _length = randomClip.Length;
        System.Random rand = new System.Random ();
        int newClip = rand.Next (_length);
        if (_length > 1) {
            while (newClip == excludeIndex) {
                newClip = rand.Next (_length);
            }
        }

        sound.clip = randomClip [newClip];
        sound.Play ();
        return newClip;
    }

    public void StopSfx (AudioSource sound)
    {
        sound.Stop ();
    }

    public void ChangePitch (AudioSource sound, float iPitch)
    {
        sound.pitch = iPitch;
    }

    public void Pause (bool iPause)
    {
        AudioSource[] sources = transform.Find ("Sfx").gameObject.transform.GetComponentsInChildren<AudioSource> ();
        int _length = sources.Length;
        if (iPause) {
            for (int i = 0; i < _length; i++) {
                if (sources [i] != null) {
                    sources [i].Pause ();
                }
            }
        } else {
            for (int i = 0; i < _length; i++) {
                if (sources [i] != null) {
                    sources [i].UnPause ();
                }
            }
        }
    }

    /// <summary>
    /// With onlyLooped true only looping sources stop; with false every source stops.
    /// </summary>
    public void StopAllSounds (bool onlyLooped)
    {
        AudioSource[] sources = transform.Find ("Sfx").gameObject.transform.GetComponentsInChildren<AudioSource> ();
        int _length = sources.Length;

        for (int i = 0; i < _length; i++) {
            if (sources [i].loop || !onlyLooped)
                sources [i].Stop ();
        }
    }
}
