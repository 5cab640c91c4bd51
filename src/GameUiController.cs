/*
 * Owns the in-game UI: a message popup, a score counter popup, fire and flash particle groups, and
 * a pulsing tutorial image. GameController reads the counter's visibility to decide when buffered
 * points are applied, and the image's active state is the tutorial flag.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace H.Games.SlingDrift
{
    public class GameUiController : MonoBehaviour
    {
		/// <summary>
		/// Assigned in Awake; the last instance to wake is the one returned.
		/// </summary>
		public static GameUiController instance;

		public PopMessage textMessage;
		public PopMessage scoreCounter;
		

		public ParticleSystem[] particlesFire;
		public ParticleSystem[] particlesFlash;

		public Image imageTutorial;
		private float tutorialTimer;

		private void Awake()
        {
			instance = this;
		}

		private void Update()
        {
			if (imageTutorial.gameObject.activeSelf)
			{
				// Unscaled time keeps the pulse steady while the tutorial lowers Time.timeScale.
				// Alpha swings between 0.5 and 1, one cycle every π/2 seconds.
				tutorialTimer += Time.unscaledDeltaTime * 2;
				var color = imageTutorial.color;
				color.a = 0.5f + 0.5f * Mathf.Abs(Mathf.Sin(tutorialTimer));
				imageTutorial.color = color;
			}
		}

		public static GameUiController GetInstance()
        {
			return instance;
        }

		public void ShowMessage(string message, bool force = false)
        {
			if(textMessage != null)
            {
				textMessage.Show(message, force);
			}
        }

		public void SetScoreCounter(int value, int multiplier = 0)
        {
			string text = "+" + value;
			scoreCounter.Show(text, true);
		}

		public void HideMesasges()
        {
			textMessage.Hide();
			scoreCounter.Hide();

			StopParticles(particlesFire);
			StopParticles(particlesFlash);
		}

		public void SetPauseMode(bool value)
        {
			scoreCounter.gameObject.SetActive(!value);
		}

		public bool IsCounterRunning()
        {
			// While this returns true, GameController holds points in its buffer.
			return scoreCounter.IsVisible();
		}

		public void ForceFinishScoreCounter()
        {
			scoreCounter.Hide();
		}

		public void PlayFireEffect()
        {
			PlayParticles(particlesFire);
		}

		public void PlayFlashEffect()
		{
			PlayParticles(particlesFlash);
		}

		/// <summary>
		/// force defaults to true, so callers restart every system even if it is already playing.
		/// </summary>
		public void PlayParticles(ParticleSystem[] particles, bool force = true)
        {
			for(int a = 0; a < particles.Length; a++)
            {
				if(!particles[a].isPlaying || force)
                {
					// Play on a running system just goes on, so it is stopped first to restart.
					particles[a].Stop();
					particles[a].Play();
				}
			}
        }

		public void StopParticles(ParticleSystem[] particles)
        {
			for (int a = 0; a < particles.Length; a++)
			{
				if (particles[a].isPlaying)
				{
					particles[a].Stop();
				}
			}
		}

		public void StartTutorial()
        {
			imageTutorial.gameObject.SetActive(true);
        }

		public void StopTutorial()
        {
			imageTutorial.gameObject.SetActive(false);
        }

		public bool IsTutorialActive()
        {
			return imageTutorial.gameObject.activeSelf;
        }
	}
}
