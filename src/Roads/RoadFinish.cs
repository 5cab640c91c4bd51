using UnityEngine;

namespace H.Games.SlingDrift.Roads
{
    public class RoadFinish : MonoBehaviour
    {
        /// <summary>
        /// Latch so that a single pass starts the next stage only once. TrackBuilder clears it
        /// through Reset when the finish is reused.
        /// </summary>
        private bool active;

        /// <summary>
        /// Raises the trigger enter2 d event.
        /// </summary>
        /// <param name="col">Col.</param>
        void OnTriggerEnter2D(Collider2D col)
        {
            // finishing current stage
            if (col.tag == Reg.TAG_CAR && !active)
            {
                active = true;
                
                // The next stage is started from this segment first, then the checkpoint is saved.
                GameController.GetInstance().InitNewStage(GetComponentInParent<RoadSegment>());

				// save checkpoint
				CarController car = col.GetComponentInParent<CarController> ();
				if (car != null && !car.crashed) {
					RoadSegment parentSegment = GetComponentInParent<RoadSegment> ();
					// The checkpoint sits at the end of the finish segment. A crashed car saves
					// nothing.
					GameController.GetInstance ().car.SaveCheckpoint (parentSegment.GetEndTransform());
				}
			}
        }

        /// <summary>
        /// Resetting this instance
        /// To be called by TrackBuilder 
        /// </summary>
        public void Reset()
        {
            active = false;
        }
    }
}
