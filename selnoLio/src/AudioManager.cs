/*
 * Plays looping background music chosen by a static AudioState, and one-shot effects, through two
 * AudioSources, with a shared static mute flag. Update starts music only while isBGMPlaying is
 * false. To switch tracks, other code sets AState and clears isBGMPlaying; setting AState alone
 * leaves the current track playing.
 */
using UnityEngine;

public class AudioManager : SingletonPattern.Singleton<AudioManager>
{
	public AudioSource SfxSource;
	public AudioSource BGMSource;

	public AudioListener GlobalAudioListener;

	public static AudioManager Instance;

	public static AudioState AState = AudioState.Login;
	public static bool isBGMPlaying = false;
	public static bool isMute = false;

	public AudioClip LoginBGM;
	public AudioClip MainBGM;
	public AudioClip GameBGM;
	public AudioClip ResultBGM;
	public AudioClip AddHPSfx;
	public AudioClip SelectSfx;
	public AudioClip TipsSfx;
	public AudioClip BombSfx;
	public AudioClip KnightAttack1Sfx;
	public AudioClip KnightAttack2Sfx;
	public AudioClip KnightDeadSfx;
	public AudioClip NextQuestSfx;
	public AudioClip RightSfx;
	public AudioClip WrongSfx;
	public AudioClip SlimeAttackSfx;
	public AudioClip SlimeDeadSfx;
	public AudioClip DodgeSfx;
	public AudioClip ThunderSfx;

	public float LowPitchRange = .95f;
	public float HighPitchRange = 1.05f;
	
	void Awake()
	{
		Instance = this;
		// Keeps the listener's GameObject alive across scene loads.
		DontDestroyOnLoad (GlobalAudioListener);	
	}

	void Update()
	{
		// While muted, each frame clears isBGMPlaying and stops the music, so after unmuting the
		// next Update restarts the current state's track from the beginning.
		if (!isMute) {
			if (!isBGMPlaying) {
				if(AState == AudioState.Login){
					isBGMPlaying = true;
					PlayBGM(LoginBGM);
				}
				
				else if(AState == AudioState.Main){
					isBGMPlaying = true;
					PlayBGM(MainBGM);
				}
				else if(AState == AudioState.Result)
				{
					isBGMPlaying = true;
					PlayBGM(ResultBGM);
				}
				
				else if(AState == AudioState.Game){
					isBGMPlaying = true;
					PlayBGM(GameBGM);
				}
			}
			
		} else {
			isBGMPlaying = false;
			BGMSource.Stop ();
			
		}
	}

	public void PlayBGM(AudioClip clip){
		BGMSource.clip = clip;
		BGMSource.loop = true;
		BGMSource.Play ();
	}

	/// <summary>
	/// Causes one shot effect.
	/// </summary>
	/// <param name="clip">Clip.</param>
	public void PlaySfx(AudioClip clip){
		// Assigning the clip and calling Play cuts off any effect still sounding on SfxSource, so
		// only one effect plays at a time; calls made while muted are dropped.
		if (!isMute) {
				SfxSource.clip = clip;
				SfxSource.Play ();
			}
	}
	
	public enum AudioState
	{
		Login,
		Main,
		Game,
		Result
	}
}
