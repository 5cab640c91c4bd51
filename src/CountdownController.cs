/*
 * Runs the pre-start countdown. StartCounting arms it; then every countdownInterval, Update
 * advances count, shows the matching StartCountdown image or a text number, and beeps. The last
 * step plays a higher beep, and IsFinished reports once count has reached that last step.
 */
namespace H.Games.SlingDrift
{
	using UnityEngine;

	public class CountdownController : MonoBehaviour
	{
		#region Public Fields

		public float countdownInterval = 1f;

		#endregion

		#region Private Fields

		private StartCountdown countdownObject;
		private bool started = false;
		private bool useTextCounter;
		private float timer = 0.9f;
		private int count = -1;
		private int maxCount = 3;

		#endregion

		#region Unity

		private void Start()
		{
			countdownObject = Reg.FindObjectOfTypeAll<StartCountdown>();
			for (int i = 0; i < countdownObject.countdownImages.Length; ++i)
			{
				countdownObject.countdownImages[i].SetActive(false);
			}
			timer = countdownInterval;
		}

		private void Update()
		{
			if (!started)
			{
				return;
			}

			// End counting
			if (count >= maxCount - 1)
			{
				return;
			}

			timer += Time.deltaTime;

			if (timer >= countdownInterval)
			{
				// Update timer and counter
				timer -= countdownInterval;
				count += 1;

				if (useTextCounter)
				{
					GameUiController.GetInstance().ShowMessage((string.Empty + (maxCount - (count + 1))), true);
				}
				else
				{
					// Update images in display
					for (int i = 0; i < countdownObject.countdownImages.Length; ++i)
					{
						countdownObject.countdownImages[i].SetActive(i == count);
					}
				}

				// Play audio
				if (count >= maxCount - 1)
				{
					AudioManager.GetInstance().PlaySound(AudioManager.Sfx.BeepHigh);
				}
				else
				{
					AudioManager.GetInstance().PlaySound(AudioManager.Sfx.Beep);
				}
			}
		}

		#endregion

		#region Public Methods

		public void StartCounting(bool useTextCounter = false)
		{
			this.useTextCounter = useTextCounter;
			this.started = true;

			if (this.useTextCounter)
			{
				// In text mode maxCount is 4, so the messages read 3, 2, 1, 0, and the high beep
				// comes with 0.
				maxCount = 4;
			}
			else
			{
				countdownObject = Reg.FindObjectOfTypeAll<StartCountdown>();
				maxCount = countdownObject.countdownImages.Length;
			}

			count = -1;
			// Starting at 0.9 makes the first step fire about 0.1 s after this call with the
			// default 1 s interval, not a full interval later.
			timer = 0.9f;
		}

		public bool IsFinished()
		{
			return (count >= maxCount - 1);
		}

		#endregion
	}
}
