/*
 * Plays the game's audio through two sources: one for background music chosen by BG_TYPE, and one
 * for short effects chosen by SFX_TYPE. Clips are assigned to the public fields, and the last
 * instance to wake becomes the static Instance that other code calls. A type with no matching
 * case, or one whose clip is unset, plays nothing. Background tracks replace each other on their
 * own source, so music and effects can sound together.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake by the last SoundManager to wake; it stays null until one does.
    /// </summary>
    public static SoundManager Instance = null;

    public AudioSource m_audioSource;

    public AudioSource m_sfxSource;

    public AudioClip ThemeMain;

    public AudioClip Settle;

    public AudioClip Theme;

    public AudioClip Right;

    public AudioClip Wrong;

    public AudioClip Click;

    public AudioClip TimeOut;

    public AudioClip Bomb;

    public AudioClip Unlock;

    public AudioClip Firework;

    public AudioClip Bell;

    public AudioClip Ice;

    /// <summary>
    /// Loop flags indexed by the integer value of BG_TYPE, so their order must follow that enum:
    /// main and theme music loop, and settle music plays once.
    /// </summary>
    private bool[] m_loop = new bool[]
    { 
        true,//主界面背景音乐
        false,//结算界面背景音乐
        true,//主题界面背景音乐
    };

    void Awake()
    {
        Instance = this;
    }

    public void PlayBGSound(BG_TYPE type = BG_TYPE.MAIN)
    {
        if (null == m_audioSource)
        {
            return;
        }

        AudioClip clip = null;
        switch (type)
        {
            case BG_TYPE.MAIN:
                clip = ThemeMain;
                break;
            case BG_TYPE.SETTLE:
                clip = Settle;
                break;
            case BG_TYPE.THEME:
                clip = Theme;
                break;
            default:
                break;
        }

        if (null == clip)
        {
            return;
        }

        m_audioSource.clip = clip;
        // Only the three handled types reach this line, because any other type leaves clip null
        // and returns above.
        m_audioSource.loop = m_loop[(int)type];
        // Any track still playing is ended before the new clip starts, so two background tracks
        // never overlap on this source.
        if (m_audioSource.isPlaying)
        {
            m_audioSource.Stop();
        }
        m_audioSource.Play();

        Debug.Log("Play BGSound!");
    }

    public void StopBGSound()
    {
        if (m_audioSource.isPlaying)
        {
            m_audioSource.Stop();
        }
        Debug.Log("Stop BGSound");
    }

    public void PauseBGSound()
    {
        if (null == m_audioSource)
        {
            return;
        }
        if (m_audioSource.isPlaying)
        {
            m_audioSource.Pause();
        }
        Debug.Log("Pause BGSound");
    }

    public bool IsBGSoundPlay()
    {
        return m_audioSource.isPlaying;
    }

    public void PlaySfx(SFX_TYPE type)
    {
        AudioClip clip = null;

        switch (type)
        {

            case SFX_TYPE.RIGHT:
                clip = Right;
                break;
            case SFX_TYPE.WRONG:
                clip = Wrong;
                break;
            case SFX_TYPE.CLICK:
                clip = Click;
                break;
            case SFX_TYPE.TIMEOUT:
                clip = TimeOut;
                break;
            case SFX_TYPE.BOMB:
                clip = Bomb;
                break;
            case SFX_TYPE.UNLOCK:
                clip = Unlock;
                break;
            case SFX_TYPE.FIREWORK:
                clip = Firework;
                break;
            case SFX_TYPE.BELL:
                clip = Bell;
                break;
            case SFX_TYPE.ICE:
                clip = Ice;
                break;
            default:
                break;
        }

        // Every effect shares one source, so starting an effect cuts off any effect still playing;
        // loop is forced off so effects play once.
        if (clip != null)
        {
            m_sfxSource.clip = clip;
            m_sfxSource.loop = false;
            m_sfxSource.Play();
        }
    }


}
