using UnityEngine;

namespace H.Games.SlingDrift.Roads
{
    /// <summary>
    /// Road collider controller
    /// </summary>
    public class RoadCollider : MonoBehaviour
    {
        /// <summary>
        /// Start this instance.
        /// </summary>
        void Start () {

            // getting rid of collider for testing
			if (GameController.GetInstance () != null && GameController.GetInstance ().godMode) {
				// Turns off the whole object, which removes both the crash collision and the
				// friction trigger.
				gameObject.SetActive (false);
			}
		}

		/// <summary>
		/// Raises the collision enter2 d event.
		/// </summary>
		/// <param name="col">Col.</param>
		void OnCollisionEnter2D(Collision2D col) {

			// crash on road collision
			if (col.collider.tag == Reg.TAG_CAR_BODY_FRONT && GameController.GetInstance () != null && !GameController.GetInstance ().godMode) {
				// Only a hit on the front body ends the game.
				GameController.GetInstance ().LoseGame ();
			}
		}

		/// <summary>
		/// Updates the trigger stay2 d event.
		/// </summary>
		/// <param name="col">Col.</param>
		void OnTriggerStay2D(Collider2D col) {

			// continue friction combo
			if (col.tag == Reg.TAG_CAR_BODY_BACK && GameController.GetInstance () != null) {
				// Runs on every physics step while the back body overlaps the road, which keeps
				// the friction effect going.
				GameController.GetInstance ().car.SetFritcionEffect (true);
			}
		}
	}
}
