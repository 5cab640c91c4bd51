/*
 * Shows or hides every child Coin, including inactive ones, and resets each coin's rotation.
 */
using UnityEngine;

namespace H.Games.SlingDrift
{
    public class CoinSet : MonoBehaviour
    {
		private Coin[] coins;

        void Start()
        {

        }

		public void SetActive(bool value)
        {
			coins = GetComponentsInChildren<Coin>(true);
			for (int a = 0; a < coins.Length; a++)
			{
				coins[a].gameObject.SetActive(value);
				coins[a].Reset();
			}
		}
    }
}
