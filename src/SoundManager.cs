/*
 * Central audio player with separate sources for player, needle, background loop and UI sounds.
 * Each sound is a clip paired with a volume. Other scripts reach it through the static Instance.
 * Update also lowers the background pitch a step every fifty seconds.
 */
using UnityEngine;

[System.Serializable]
public struct CustomAudioClip
{
    public AudioClip ClipAudio;
    /// <summary>
    /// Range only limits the Inspector slider; the value is passed as the one-shot volume scale or
    /// the background volume.
    /// </summary>
    [Range(0, 1)]
    public float Intensity;

    public CustomAudioClip(AudioClip inClipAudio, float inIntensity)
    {
        ClipAudio = inClipAudio;
        Intensity = inIntensity;
    }
}
public class SoundManager : MonoBehaviour
{
    #region Variables
    public static SoundManager Instance; //utilizzo singleton di questo script class

    [Header("Player Sound Options")]
    #region Player Sound
    [Space]
    #region Walk
    public CustomAudioClip PlayerWalkAudioClip;
    public float DelayWalkSound;
    #endregion

    #region Fall
    [Space]
    public CustomAudioClip PlayerFallAudioClip;
    #endregion

    #region Jump
    [Space]
    public CustomAudioClip PlayerJumpAudioClip;
    #endregion

    #region Throwing Needle
    [Space]
    public CustomAudioClip ThrowingNeedleAudioClip;
    #endregion

    #region Recover Needle
    [Space]
    public CustomAudioClip RecoverNeedleAudioClip;
    #endregion
    [Space]
    public AudioSource m_playerAudioSource;
    #endregion



    [Header("Needle Sound Options")]
    #region Needle Sound
    [Space]
    #endregion
    #region Hitted Node
    public CustomAudioClip HittedNode;
    #endregion
    #region Hitted Ground
    [Space]
    public CustomAudioClip HittedGround;
    #endregion
    #region Audio Source
    [Space]

    private AudioSource m_needleAudioSource;

    /// <summary>
    /// The backing field isn't serialized, so the needle source must be set through this property
    /// before NeedlePlaySound is called.
    /// </summary>
    public AudioSource NeedleAudioSource { get => m_needleAudioSource; set => m_needleAudioSource = value; }
    #endregion



    [Header("Loop Sound Options")]
    #region Loop Sound
    [Space]
    #endregion
    #region Background
    public CustomAudioClip BackgroundAudioClips;
    #endregion
    #region Audio Source
    [Space]
    [SerializeField]
    private AudioSource m_backgroundAudioSource;
    #endregion


    [Header("Victory Sound Options")]
    #region Victory/Win Sound
    [Space]
    #endregion
    #region Victory 
    public CustomAudioClip VictoryAudioClip;
    #endregion
    #region Lose
    [Space]
    public CustomAudioClip LoseAudioClip;
    #endregion
    #region Menu Confirm

    [Space]
    public CustomAudioClip MenuConfirm;
    #endregion
    #region Audio Source
    [Space]
    [SerializeField]
    private AudioSource m_UIAudioSource;
    #endregion
    #endregion

    public CustomAudioClip countdown;

    float m_timer;
    private float time;

    #region Awake
    private void Awake()
    {
        // Each Awake overwrites Instance, so the last SoundManager to wake is the one every caller
        // reaches.
        Instance = this; //scrivo le istruzioni per cui l'istanza è la classe
    }
    #endregion

    #region Override
    private void Update()
    {

        if (m_backgroundAudioSource != null)
        {
            // Every 50 seconds the background pitch drops by 0.05 and never resets within the
            // scene. From 1, it is 0.9 after 100 seconds.
            if (Timer(50))
            {
                m_backgroundAudioSource.pitch -= 0.05f;
            }
        }
      
    }
    #endregion

    #region Regions
    public void PlayerPlaySound(CustomAudioClip inClip)
    {
        if (m_playerAudioSource.isPlaying)
        {
            m_playerAudioSource.Stop();
        }

        // Intensity scales this one shot's volume without changing the source's own volume.
        m_playerAudioSource.PlayOneShot(inClip.ClipAudio, inClip.Intensity);
    }
    public void NeedlePlaySound(CustomAudioClip inClip)
    {
        if (NeedleAudioSource.isPlaying)
        {
            NeedleAudioSource.Stop();
        }
        NeedleAudioSource.PlayOneShot(inClip.ClipAudio, inClip.Intensity);
    }
    /// <summary>
    /// The source is forced to loop. The track restarts only when the requested clip differs from
    /// the one assigned, so repeated calls with the same clip keep it playing without a restart.
    /// </summary>
    public void PlayBackgroundSound(CustomAudioClip inClip)
    {
        if(!m_backgroundAudioSource.loop)
        {
            m_backgroundAudioSource.loop = true;
        }

        AudioClip newClip = inClip.ClipAudio;  

        if (m_backgroundAudioSource.clip != newClip)
        {
            StopBackgroundSound();
            m_backgroundAudioSource.clip = newClip;
            // The background volume is set on the source itself, unlike the one-shot methods.
            m_backgroundAudioSource.volume = inClip.Intensity;
            m_backgroundAudioSource.Play();
        }
    }
    public void UIPlaySound(CustomAudioClip inClip)
    {
        // The UI source is not stopped first, so menu sounds can overlap.
        m_UIAudioSource.PlayOneShot(inClip.ClipAudio, inClip.Intensity);
    }
    public void StopAllSounds()
    {
        StopBackgroundSound();
        m_playerAudioSource.Stop();

    }

    public void StopBackgroundSound()
    {
        if (m_backgroundAudioSource.isPlaying)
        {
            m_backgroundAudioSource.Stop();
            // Clearing the clip only happens while the source is playing. A stopped source that
            // keeps its clip won't be restarted by PlayBackgroundSound with that same clip.
            m_backgroundAudioSource.clip = null;  //aggiunta del null per far capire alla classe che non c'è nessuna background audioclip.
        }
    }
    #endregion

    #region Timer
    /// <summary>
    /// Returns true once each time the accumulated time reaches the target, then counts again from
    /// zero.
    /// </summary>
    private bool Timer(float destinationTime)
    {
        m_timer += Time.deltaTime;

        if (m_timer >= destinationTime)
        {
            m_timer = 0;
            return true;
        }
        else
            return false;
    }
    #endregion
}
