/*
 * At Start, this component only deactivates each object in countdownImages.
 */
using UnityEngine;

namespace H.Games.SlingDrift
{
    public class StartCountdown : MonoBehaviour
    {

        public GameObject[] countdownImages;

        // Use this for initialization
        void Start()
        {
            for (int i = 0; i < countdownImages.Length; i++)
            {
                countdownImages[i].SetActive(false);
            }
        }

    }
}
