/*
 * While the car is inside this trigger, the sprite moves to the named sorting layer. Leaving
 * restores the layer captured in Start unless changeBackOnExit is off.
 */
using UnityEngine;

namespace H.Games.SlingDrift.Misc
{
    public class ChangeSortingLayerOnEnter : MonoBehaviour
    {
		public SpriteRenderer sprite;
		public string layerName;
		public  bool changeBackOnExit = true;
		
		private int originalLayerId;

		void Start()
        {
			originalLayerId = sprite.sortingLayerID;
		}

		void OnTriggerEnter2D(Collider2D col)
        {
            if (col.tag == Reg.TAG_CAR)
            {
				sprite.sortingLayerName = layerName;
			}
		}

		void OnTriggerExit2D(Collider2D col)
		{
			if (changeBackOnExit && col.tag == Reg.TAG_CAR)
			{
				Reset();
			}
		}
		
		public void Reset()
		{
			sprite.sortingLayerID = originalLayerId;
		}
	}
}
