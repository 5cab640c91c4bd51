/*
 * Tiles a size × size grid of sprite copies under this object. Each frame, the whole grid steps
 * one tile toward the camera once the camera is more than one tile away, so the background never
 * runs out.
 */
using UnityEngine;

namespace H.Games.SlingDrift
{
    public class InfiniteBackground : MonoBehaviour
    {
		public Sprite sprite;
		public float scale;
		public int size = 3;
		private Camera cam;
		private float spriteSize;

		private void Start()
        {
			cam = Camera.main;

			for(int x = 0; x < size; x++)
            {
				for (int y = 0; y < size; y++)
				{
					GameObject myBgObject = new GameObject("BackgroundSegment");
					SpriteRenderer bgSprite = myBgObject.AddComponent<SpriteRenderer>();
					bgSprite.sprite = this.sprite;
					// Tile pitch in world units is the sprite width times scale; every tile gets
					// the same value.
					spriteSize = bgSprite.size.x * scale;
					
					float coord_x = spriteSize * x - (size / 2f) * spriteSize;
					float coord_y = spriteSize * y - (size / 2f) * spriteSize;
					 
					// A tile is placed by its centre, so every size needs a half-tile shift to centre
					// the grid. With tile width 2, size 3 gives -2, 0 and 2, and size 2 gives -1 and 1.
					coord_x += spriteSize / 2f;
					coord_y += spriteSize / 2f;
					
					myBgObject.transform.SetParent(this.transform);
					myBgObject.transform.localScale = new Vector3(this.scale, this.scale, 1);
					myBgObject.transform.position = new Vector3(coord_x, coord_y, 0);
				}
			}
        }

		private void Update()
		{
			Vector3 camPos = cam.transform.position;
			Vector3 pos = transform.position;

			// Moves at most one step per axis per frame. With tiles of width 2, a grid at 0 and
			// the camera at 2.5, the grid moves to 2.
			if (camPos.x > pos.x + spriteSize)
			{
				pos.x += spriteSize;

			}
			else if (camPos.x < pos.x - spriteSize)
			{
				pos.x -= spriteSize;
			}

			if (camPos.y > pos.y + spriteSize)
			{
				pos.y += spriteSize;
			}
			else if (camPos.y < pos.y - spriteSize)
			{
				pos.y -= spriteSize;
			}

			transform.position = pos;
		}
	}
}
