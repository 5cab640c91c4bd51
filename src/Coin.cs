/*
 * Collectible coin: when the car touches its trigger, it credits one coin, plays a pooled flash,
 * hides itself and plays the coin sound.
 */
using UnityEngine;

namespace H.Games.SlingDrift
{
    public class Coin : MonoBehaviour
    {
		private void OnEnable()
        {
			Reset();
        }

		public void Reset()
        {
			transform.rotation = Quaternion.identity;
		}

		void OnTriggerEnter2D(Collider2D col)
        {
            if (col.tag == Reg.TAG_CAR)
            {
				GameController.GetInstance().AddCoin(1);
				GameController.GetInstance().PlayFlashEffect(transform);

				gameObject.SetActive(false);
				AudioManager.GetInstance().PlaySound(AudioManager.Sfx.Coin, true);
            }
		}
    }
}
