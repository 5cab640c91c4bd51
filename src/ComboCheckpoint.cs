/*
 * Sets its scored flag when a collider tagged as the car enters its trigger; Reset clears the flag
 * so the checkpoint can score again.
 */
namespace H.Games.SlingDrift
{
	using UnityEngine;

	public class ComboCheckpoint : MonoBehaviour
	{
		#region Public Fields

		[HideInInspector] public bool scored = false;

		#endregion

		#region Unity

		private void Start()
		{
			Reset();
		}

		#endregion

		#region Methods

		public void Reset()
		{
			scored = false;
		}

		private void OnTriggerEnter2D(Collider2D col)
		{
			if (col.tag == Reg.TAG_CAR)
			{
				scored = true;
			}
		}

		#endregion
	}
}
