/*
 * Hides the target object while the car is inside this trigger and shows it again on exit unless
 * enableBackOnExit is off; Reset always re-enables it.
 */
using UnityEngine;

namespace H.Games.SlingDrift.Misc
{
    public class DisableObjectOnEnter : MonoBehaviour
    {
        public GameObject objectToDisable;
        public bool enableBackOnExit = true;
        
        void OnTriggerEnter2D(Collider2D col)
        {
            if (col.tag == Reg.TAG_CAR)
            {
                objectToDisable.SetActive(false);
            }
        }

        void OnTriggerExit2D(Collider2D col)
        {
            if (enableBackOnExit && col.tag == Reg.TAG_CAR)
            {
                Reset();
            }
        }

        public void Reset()
        {
            objectToDisable.SetActive(true);
        }
    }
}
