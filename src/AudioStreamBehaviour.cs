/*
 * Drives a play/pause control for the AudioSource on the same object. SetAudioClip loads a clip,
 * writes its rounded length through a localized format string and resets the buttons. PlaySound,
 * PauseSound and Reset change playback and the mPlaying flag, and UpdateButton shows exactly one
 * of Play and Pause to match that flag. Update notices a clip that ends by itself and flips the
 * flag back, so the Play button returns.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioStreamBehaviour : MonoBehaviour
{
    [SerializeField]
    private GameObject Play;
    [SerializeField]
    private GameObject Pause;
    [SerializeField]
    private Text LengthAudio;

    private AudioSource audioSource;
    /// <summary>
    /// Holds playback as this script last set it; Update reconciles it with audioSource.isPlaying
    /// once a clip finishes on its own.
    /// </summary>
    private bool mPlaying = false;

    [SerializeField]
    private string LengthFormat = "WAYPOINT_AUDIO_TIME_FORMAT";

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        Pause.SetActive(false);
    }

    /// <summary>
    /// Example: 125.6 s rounds to 126, which gives Floor(2.1) = "02" and 126 % 60 = "06", so the
    /// result is "02:06"; 119.6 s gives "02:00".
    /// </summary>
    string GetFormatedTime(float FullSeconds)
    {
        FullSeconds = Mathf.Round(FullSeconds);
        string Minutes = string.Format("{0:00}", Mathf.Floor(FullSeconds / 60));
        string Seconds = string.Format("{0:00}", FullSeconds % 60);

        return string.Format("{0}:{1}", Minutes, Seconds);
    }

    public void SetAudioClip(AudioClip clip)
    {
        if (clip != null)
        {
            // SetAudioClip can run before Start, so the AudioSource is fetched here if it is not
            // cached yet.
            if (audioSource == null)
            {
                audioSource = GetComponent<AudioSource>();
                Pause.SetActive(false);
            }
            audioSource.clip = clip;
            audioSource.loop = false;
            audioSource.playOnAwake = false;
            LengthAudio.text = string.Format(LocalizationManager.Instance.GetText(LengthFormat), GetFormatedTime(clip.length));
            Play.SetActive(true);
            Pause.SetActive(false);
            audioSource.Stop();
        }
    }

    private void Update()
    {
        if (mPlaying && !audioSource.isPlaying)
        {
            mPlaying = false;
            UpdateButton();
        }
    }

    void UpdateButton()
    {
        Play.SetActive(!mPlaying);
        Pause.SetActive(mPlaying);
    }

    #region Public usage
    public void PlaySound()
    {
        if (!mPlaying)
        {
            audioSource.Play();
            mPlaying = true;
            UpdateButton();
        }
    }

    public void PauseSound()
    {
        if (mPlaying)
        {
            audioSource.Pause();
            mPlaying = false;
            UpdateButton();
        }
    }

    /// <summary>
    /// Restarts the clip from its beginning and keeps the previous play state: PauseSound clears
    /// the flag, Stop rewinds, and PlaySound runs again only when AlreadyPlaying was true.
    /// </summary>
    public void Reset()
    {
        bool AlreadyPlaying = mPlaying;

        PauseSound();
        audioSource.Stop();

        if (AlreadyPlaying)
        {
            PlaySound();
        }
    }
    #endregion
}
