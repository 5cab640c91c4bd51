/*
 * Runs one play session as a state machine. A first press starts the run and the countdown, and
 * the car is released when the countdown ends. LoseGame ends the run, and platform events pause it
 * or continue it from a checkpoint. Buffered scores appear on the counter popup and join the real
 * score once the popup is gone. Each new stage lengthens the track on a config schedule, speeds
 * the car up, shortens the scoring interval and blends the background toward the stage colour.
 * Inspector values are overridden by the platform config when one exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using H.Games.SlingDrift.Roads;

namespace H.Games.SlingDrift
{
    public class GameController : MonoBehaviour
    {
		public enum State
        {
			PreStart,
			Running,
			Paused,
			Over
        }

		/// <summary>
		/// Set in Awake, so GetInstance returns whichever controller woke last.
		/// </summary>
		private static GameController instance;

		public State currentState;

		public CarController car;
		public TrackBuilder trackBuilder;
		public ObjectPool flashEffectPool;
	
		public float newStageSpeedIncrease = 1;
		public int borderSlideScore = 2;
		public float pivotHoldScoringInterval = 1f;
		public float tutorialTimeScale = 0.25f;
		public int perfectTurnsNeededForCombo = 2;
		public int perfectComboScoreMultiplier = 2;
		public bool godMode;

		private int score;
		private int scoreBuffer;
		private int combo;
		private int currentStage;
		/// <summary>
		/// Car speed before any stage increase; GetSpeedFactor divides it by the current speed.
		/// </summary>
		private float originalCarSpeed;
		private CountdownController countdownController;

		public Color[] stagesColors;
		/// <summary>
		/// Starts at 1, so no blend runs until InitNewStage resets it to 0.
		/// </summary>
		private float colorTimer = 1;
		public bool debugToggle;

		public SlingDriftCustomConfig config { get; private set; }
		
		private string[] drivingAdviceTexts = {
			"Don't speed",
			"Share the road",
			"Don't drink & drive",
			"Avoid distractions",
			"Drive defensively",
			"Mind the weather",
			"Wear your seatbelt",
			"Stay hydrated"
		};

		private string[] startMessages =
		{
			"Start!",
			"Go!",
			"Drive safe!",
			"Happy drifting!",
			"Good luck!"
		};
		
		private string[] nearMissTexts =
		{
			"Extreme!",
			"Woah!",
			"Close one!",
			"Nice!",
			"Damn son!"
		};

		private bool drivingAdviceEnabled = true;

		public static GameController GetInstance()
        {
			return instance;
        }

		private void Awake()
        {
			instance = this;
		}

		private void Start()
        {
			// Time.timeScale is global, so the 0.5 left by LoseGame or the 0 left by Pause would
			// otherwise carry over.
			Time.timeScale = 1;
			originalCarSpeed = car.maxVelocity;

			if (HFramework.API.HApi.Utils != null)
			{
				config = HFramework.API.HApi.Utils.GetConfig<SlingDriftCustomConfig>();
			}
			
			// Numeric settings always come from config, while arrays replace the defaults only
			// when config supplies them.
			if (config != null)
			{
				newStageSpeedIncrease = config.newStageSpeedIncrease;
				borderSlideScore = config.borderSlideScore;
				pivotHoldScoringInterval = config.pivotHoldScoringInterval;
				
				if (config.stagesColors != null)
				{
					stagesColors = config.stagesColors;
				}
				
				perfectTurnsNeededForCombo = config.perfectTurnsNeededForCombo;
				perfectComboScoreMultiplier = config.perfectComboScoreMultiplier;
				tutorialTimeScale = config.tutorialTimeScale;
				drivingAdviceEnabled = config.drivingAdviceEnabled;

				if (config.drivingAdviceTexts != null)
				{
					drivingAdviceTexts = config.drivingAdviceTexts;
				}
				
				if (config.startMessages != null)
				{
					startMessages = config.startMessages;
				}
				
				if (config.nearMissTexts != null)
				{
					nearMissTexts = config.nearMissTexts;
				}
			}

			if (HFramework.API.HApi.Gameplay != null)
			{
				// These are removed again in OnDestroy; otherwise the platform would keep calling
				// a destroyed object.
				HFramework.API.HApi.Gameplay.OnGameContinue += ContinueGame;
				HFramework.API.HApi.Gameplay.OnGamePause += Pause;
			}
			
			if (HFramework.API.HApi.Economy != null)
			{
				HFramework.API.HApi.Economy.OnCustomizationItemActivated += OnCarSkinChanged;
				
				// Applies the skin already chosen in the Cars category; later changes arrive
				// through OnCarSkinChanged.
				var activeCarSkinID = HFramework.API.HApi.Economy.GetActiveCustomizationItemID("Cars");
				car.SetSkin(activeCarSkinID);
			}
			
			UpdateStageColor();
        }

		private void OnDestroy()
        {
			if (HFramework.API.HApi.Gameplay != null)
			{
				HFramework.API.HApi.Gameplay.OnGameContinue -= ContinueGame;
				HFramework.API.HApi.Gameplay.OnGamePause -= Pause;
			}
			
			if (HFramework.API.HApi.Economy != null)
			{
				HFramework.API.HApi.Economy.OnCustomizationItemActivated -= OnCarSkinChanged;
			}
		}

        private void Update()
        {
            switch (currentState)
            {
				case State.PreStart:
					// InputController clears justPressed in every LateUpdate, so one press starts
					// the game once.
					if (InputController.justPressed)
                    {
						StartGame();
						
						StartCountdown();
						FixCoinsPositions();
                    }
					break;
				
				case State.Running:
					UpdateStageColor();

					// Any held pointer ends the tutorial and restores normal time.
					if (GameUiController.GetInstance().IsTutorialActive() && InputController.pressed)
					{
						StopTutorial();
					}
					
					// StartGame and ContinueGame leave the car stopped. It is released here once
					// the countdown finishes, or at once when no countdown object was found.
					if(!car.running)
					{
						if (countdownController == null || countdownController.IsFinished())
						{
							car.running = true;
							AudioManager.GetInstance().PlayMusic(true);
							AudioManager.GetInstance().PlaySound(AudioManager.Sfx.Engine, true);
							ShowMessage(startMessages[Random.Range(0, startMessages.Length)]);
							// AddBufferedScore clears this flag, so the tutorial stops appearing
							// once the player has scored.
							if (Reg.firstSession)
							{
								StartCoroutine(StartTurorial());
							}
						}
					}
					
					break;
				
				case State.Paused:
					break;
				
				case State.Over:
					break;
			}
			
			// Buffered points stay out of the score while the counter popup is visible.
			if (!GameUiController.GetInstance().IsCounterRunning())
			{
				ApplyScoreFromBuffer();
			}
			
			
			// Inspector switch that calls ContinueGame once and then clears itself.
			if (debugToggle)
			{
				debugToggle = false;
				ContinueGame();
			}
        }

		private void StartGame()
		{
			currentState = State.Running;
			car.RefreshPivotsList();
			car.running = false;
			
			if (HFramework.API.HApi.Gameplay != null)
			{
				HFramework.API.HApi.Gameplay.StartGame();
			}
		}

		public void LoseGame()
        {
			// Repeated loss reports are ignored until ContinueGame sets the state back to Running.
			if(currentState == State.Over)
            {
				return;
            }
			
			AudioManager.GetInstance().PlaySound(AudioManager.Sfx.Engine, false);
			GameUiController.GetInstance().HideMesasges();
			StopTutorial();
			
			// Flushes pending points now instead of waiting for the counter popup to close.
			ApplyScoreFromBuffer();

			// Slow motion for the death sequence; ContinueGame and the next Start set it back to
			// 1.
			Time.timeScale = 0.5f;
			currentState = State.Over;
			car.OnDeath();
            
            if (HFramework.API.HApi.Gameplay != null)
            {
	            HFramework.API.HApi.Gameplay.LoseGame();
            }
        }

		private void Pause(bool pauseState)
        {
			// Both branches can't fire in one call: the first needs pauseState true, the second
			// needs it false.
			if(currentState == State.Running && pauseState)
            {
				Time.timeScale = 0;
				currentState = State.Paused;
				AudioManager.GetInstance().SetPause(true);
				
				GameUiController.GetInstance().SetPauseMode(true);
			}
			if(currentState == State.Paused && !pauseState)
			{
				Time.timeScale = 1;
				currentState = State.Running;
				AudioManager.GetInstance().SetPause(false);

				GameUiController.GetInstance().SetPauseMode(false);
			}
		}

		private void ContinueGame()
        {
			// Without a saved checkpoint this does nothing and the game stays over.
			if (car.IsAnyCheckpointSaved())
			{
				car.SetPositionToLastCheckpoint();
				Time.timeScale = 1;
				car.running = false;
				currentState = State.Running;
				
				StartCountdown(true);
			}
		}

		public void InitNewStage(RoadSegment startingSegment)
        {
			currentStage++;
			
			colorTimer = 0;

			if (config != null)
			{
				//change length
				if (currentStage % config.trackLengthIncreaseFrequency == 0)
				{
					// With a frequency of 3, stages 3, 6 and 9 each lengthen the track generated
					// below.
					trackBuilder.length += config.trackLengthIncrease;
				}
			}

			trackBuilder.GenerateNewTrack(startingSegment);
			// With a base speed of 10 and a step of 1, stage 2 runs at 12, which gives a speed
			// factor of 10/12.
			car.maxVelocity += newStageSpeedIncrease;
			car.RefreshPivotsList();

			FixCoinsPositions();

			// currentStage counts from 0, so the first call shows "Stage 2!".
			string newStageMessage = "Stage " + (currentStage + 1) + "!";
			if (drivingAdviceEnabled)
			{
				newStageMessage += "\n" + drivingAdviceTexts[Random.Range(0, drivingAdviceTexts.Length)];
			}
			
			ShowMessage(newStageMessage, true);
			
			GameUiController.GetInstance().PlayFireEffect();
		}

		private void FixCoinsPositions()
        {
			// By default FindObjectsOfType returns only active coins, so coins hidden earlier are
			// skipped.
			var coins = FindObjectsOfType<Coin>();
			for (int a = 0; a < coins.Length; a++)
			{
				for(int b = a + 1; b < coins.Length; b++)
                {
					var distance = Vector3.Distance(coins[a].transform.position, coins[b].transform.position);
					
					// Of each pair closer than 0.9 units, the earlier coin is hidden. With stacked
					// coins A, B and C, both A and B are hidden and C stays.
					if (distance <= 0.9f)
					{
						coins[a].gameObject.SetActive(false);
						break;
					}
				}
			}
        }

		public void AddScore(int value = 1)
        {
			// The platform gets the new total after every change.
			score += value;

            if (HFramework.API.HApi.Gameplay != null)
            {
                HFramework.API.HApi.Gameplay.SetCurrentScore(score);
                HFramework.API.HApi.Gameplay.UpdateBestScore();
            }
        }

		//score depends on combo
		public void AddBufferedScore(int value = 1)
        {
			if(currentState != State.Running)
            {
				return;
            }

			// With the defaults of 2 and 2, the first perfect turn scores 1 per call, and from the
			// second turn on each call adds 2.
			if (combo >= perfectTurnsNeededForCombo)
			{
				value *= perfectComboScoreMultiplier;
			}
			
			scoreBuffer += value;
			
			GameUiController.GetInstance().SetScoreCounter(scoreBuffer, combo > 0 ? 2 : 0);

			// Also stops the tutorial from starting in Update.
			Reg.firstSession = false;
        }

		public void ApplyScoreFromBuffer()
        {
			if (scoreBuffer > 0)
            {
				AddScore(scoreBuffer);
				scoreBuffer = 0;
            }
        }

		public void AddExtremeScore()
        {
			// Near misses skip the buffer and the combo multiplier.
			AddScore(borderSlideScore);
			ShowMessage(nearMissTexts[Random.Range(0, nearMissTexts.Length)]);
			GameUiController.GetInstance().PlayFlashEffect();
		}

		/// <summary>
		/// A combo of 1 shows "Perfect!" and a combo of 3 shows "Perfect x 3!".
		/// </summary>
		public void AddCombo(int value = 1)
        {
			combo += value;

			if(combo > 1)
            {
				ShowMessage("Perfect x " + combo + "!", true);
            }
            else
            {
				ShowMessage("Perfect!", true);
            }
        }

		public void ClearCombo()
        {
			combo = 0;
		}

		public int GetCombo()
        {
			return combo;
		}

		public bool IsComboActive()
        {
			return combo >= perfectTurnsNeededForCombo;
		}

		public void AddCoin(int amount = 1)
        {
			if (HFramework.API.HApi.Economy != null)
			{
				HFramework.API.HApi.Economy.AddSoftCurrency(amount);
			}
        }

		private void UpdateStageColor()
        {
			// Indices wrap around stagesColors. With 2 colours at stage 3, the blend runs from
			// colour 0 to colour 1; stage 0 uses colour 0 at both ends.
			int colorFrom = currentStage - 1 < 0 ? 0 : (currentStage - 1) % stagesColors.Length;
			int colorTo = currentStage % stagesColors.Length;

			// The timer advances 0.5 per second, so a full blend takes two seconds.
			colorTimer = Mathf.MoveTowards(colorTimer, 1, Time.deltaTime * 0.5f);
			Camera.main.backgroundColor = Color.Lerp(stagesColors[colorFrom], stagesColors[colorTo], colorTimer);
		}

		private void ShowMessage(string message, bool force = false)
        {
			if (GameUiController.GetInstance() != null)
				GameUiController.GetInstance().ShowMessage(message, force);
		}

		/// <summary>
		/// The interval shrinks with speed: 1 s × 10/12 ≈ 0.83 s with the numbers above.
		/// </summary>
		public float GetScoringInterval()
        {
			return pivotHoldScoringInterval * GetSpeedFactor();
        }

		public float GetSpeedFactor()
        {
			return originalCarSpeed / car.maxVelocity;
        }
		
		private void StartCountdown(bool useTextCounter = false)
        {
			// Update checks this stored reference to decide when to release the car.
			countdownController = Reg.FindObjectOfTypeAll<CountdownController>();
			
			if (countdownController != null)
			{
				countdownController.StartCounting(useTextCounter);
				AudioManager.GetInstance().PlaySound(AudioManager.Sfx.IntroEngine, true);
			}
			else
			{
				car.running = true;
			}
		}

		private IEnumerator StartTurorial()
        {
			yield return new WaitForEndOfFrame();

			var pivots = Reg.FindObjectsOfTypeAll<PivotPointController>();
			bool anyPivotActive = false;
			// Polls once per frame until any pivot is active; the tutorial is then shown only if
			// the player isn't already pressing.
			do
			{
				for (int i = 0; i < pivots.Count; i++)
				{
					if (pivots[i].active)
					{
						anyPivotActive = true;
					}
				}

				yield return null;
			} while (!anyPivotActive);

			if (!InputController.pressed)
			{
				// StopTutorial undoes this slowdown on the next press or on a loss.
				Time.timeScale = tutorialTimeScale;
				GameUiController.GetInstance().StartTutorial();
			}
		}
		
		private void StopTutorial()
        {
			if (GameUiController.GetInstance().IsTutorialActive())
			{
				Time.timeScale = 1;
				GameUiController.GetInstance().StopTutorial();
			}
		}

		private void OnCarSkinChanged(HFramework.API.CustomizationID itemDesc)
		{
			car.SetSkin(itemDesc.itemID);
		}
		
		public void PlayFlashEffect(Transform transform)
		{
			if (flashEffectPool != null)
			{
				// Returns null while every pooled effect is busy, and then no flash is shown.
				var effect = flashEffectPool.GetFreeObject();
				if (effect != null)
				{
					effect.transform.position = transform.position;
					effect.transform.rotation = transform.rotation;

					var particles = effect.GetComponentsInChildren<ParticleSystem>();
					for (int i = 0; i < particles.Length; i++)
					{
						particles[i].Play();
					}
				}
			}
		}
    }
}
