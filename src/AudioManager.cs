/*
 * Routes the game's sound requests to AudioSources set in the inspector: one per Sfx value, plus a
 * music source. Awake stores a static instance that GetInstance returns. GetSound maps an Sfx
 * value to its field, and PlaySound starts or stops that source. SetPause pauses every child
 * AudioSource that is playing, remembers them, and plays exactly those again on unpause. PlaySound
 * ignores both start and stop requests while paused.
 */
namespace H.Games.SlingDrift
{
	using System.Collections.Generic;
	using UnityEngine;

	public class AudioManager : MonoBehaviour
	{
		#region Types

		public enum Sfx
		{
			Engine,
			Drift,
			Crash,
			Beep,
			BeepHigh,
			Slide,
			Boost,
            IntroEngine,
			Coin,
			StageCompleted,
		}

		#endregion

		#region Public Fields

		public AudioSource music;
		public AudioSource sfxEngine;
		public AudioSource sfxDrift;
		public AudioSource sfxCrash;
		public AudioSource sfxBeep;
		public AudioSource sfxBeepHigh;
		public AudioSource sfxSlide;
		public AudioSource sfxBoost;
        public AudioSource sfxIntroEngine;
		public AudioSource sfxCoin;
		public AudioSource sfxStageCompleted;

		#endregion

		#region Private Fields

		/// <summary>
		/// Set by whichever AudioManager ran Awake last; GetInstance returns null before any Awake
		/// has run.
		/// </summary>
		private static AudioManager instance;
		private AudioSource[] allAudios;
		private bool paused;
		private List<AudioSource> pausedAudios = new List<AudioSource>();

		#endregion

		#region Unity

		private void Awake()
		{
			instance = this;
			// Gathered once, so AudioSources added under this object later are never paused by
			// SetPause.
			allAudios = GetComponentsInChildren<AudioSource>();
		}

		#endregion

		#region Accessors

		public static AudioManager GetInstance()
		{
			return instance;
		}

		#endregion

		#region Methods

		public void PlayMusic(bool play = true)
		{
			if (play)
			{
				music.Play();
			}
			else
			{
				music.Stop();
			}
		}

		public void PauseMusic()
		{
			music.Pause();
		}

		public void PlaySound(Sfx sfx, bool play = true)
		{
			if (paused)
			{
				return;
			}

			AudioSource source = GetSound(sfx);
			if (source != null)
			{
				if (play)
				{
					// A looping source that is already playing is left alone so it does not
					// restart, while a one-shot source is retriggered from the start on each call.
					if (source.isPlaying == false || source.loop == false)
					{
						source.Play();
					}
				}
				else if (play == false && source.isPlaying == true)
				{
					source.Stop();
				}
			}
		}

		public void SetPause(bool value)
		{
			// Repeated calls with the same value return here, so a second pause cannot replace the
			// saved list with an empty one.
			if (value == paused)
			{
				return;
			}

			paused = value;
			
			if (paused)
			{
				pausedAudios.Clear();
				for(int i = 0; i < allAudios.Length; i++)
				{
					if (allAudios[i].isPlaying)
					{
						allAudios[i].Pause();
						pausedAudios.Add(allAudios[i]);
					}
				}
			}
			else
			{
				for(int i = 0; i < pausedAudios.Count; i++)
				{
					pausedAudios[i].Play();
				}
				pausedAudios.Clear();
			}
		}

		public AudioSource GetSound(Sfx soundId)
		{
			switch (soundId)
			{
				case Sfx.Engine:
					return sfxEngine;
				case Sfx.Drift:
					return sfxDrift;
				case Sfx.Crash:
					return sfxCrash;
				case Sfx.Beep:
					return sfxBeep;
				case Sfx.BeepHigh:
					return sfxBeepHigh;
				case Sfx.Slide:
					return sfxSlide;
				case Sfx.Boost:
					return sfxBoost;
                case Sfx.IntroEngine:
                	return sfxIntroEngine;
                case Sfx.Coin:
                    return sfxCoin;
				case Sfx.StageCompleted:
					return sfxStageCompleted;
				default:
					return null;
			}
		}

		#endregion
	}
}
