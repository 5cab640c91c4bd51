/*
 * When a collider tagged as the car enters, this trigger sets the car's boost to startBoost and
 * passes this transform to CenterMovement, unless the car has crashed.
 */
using UnityEngine;

namespace H.Games.SlingDrift.Roads
{
    public class RoadSpeedBoost : MonoBehaviour
    {
        public bool startBoost = true;

        /// <summary>
        /// Raises the trigger enter2 d event.
        /// </summary>
        /// <param name="col">Col.</param>
        void OnTriggerEnter2D(Collider2D col)
        {
            if (col.tag == Reg.TAG_CAR)
            {
                // The tagged collider can sit on a child object, so the controller is looked up
                // through its parents.
                CarController car = col.GetComponentInParent<CarController>();
                if (car != null && !car.crashed)
                {
                    car.SetBoostActive(startBoost);
                    car.CenterMovement(transform);
                }
            }
        }
    }
}
