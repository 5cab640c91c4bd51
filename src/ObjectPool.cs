/*
 * Preallocates a fixed number of inactive prefab copies, and GetFreeObject hands out the first
 * inactive one. When lifetime is positive, Update deactivates each handed-out copy after that many
 * seconds, which frees it again.
 */
using UnityEngine;

namespace H.Games.SlingDrift
{
    public class ObjectPool : MonoBehaviour
    {
		public GameObject prefab;
		public int numberOfCopies;
		public float lifetime;

		private poolEntry[] pool;
		private struct poolEntry
        {
			public GameObject gameObject;
			public float lifetime;
        }

		void Awake()
        {
			pool = new poolEntry[numberOfCopies];
			for(int a = 0; a < numberOfCopies; a++)
            {
				pool[a].gameObject = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity, transform);
				pool[a].gameObject.SetActive(false);
			}
		}

		void Update()
        {
			if (lifetime > 0)
			{
				int length = pool.Length;
				for (int a = 0; a < length; a++)
				{
					if (pool[a].gameObject.activeSelf && pool[a].lifetime > 0)
					{
						pool[a].lifetime -= Time.deltaTime;
						if (pool[a].lifetime <= 0)
						{
							pool[a].gameObject.SetActive(false);
						}
					}
				}
			}
		}

		public GameObject GetFreeObject()
        {
			int length = pool.Length;
			for (int a = 0; a < length; a++)
			{
				if (!pool[a].gameObject.activeSelf)
				{
					pool[a].gameObject.SetActive(true);
					pool[a].lifetime = lifetime;
					return pool[a].gameObject;
				}
			}

			// All copies are busy: with 3 copies and a lifetime of 1.5, a fourth request within
			// 1.5 seconds gets null.
			return null;
        }

		public static void ReturnObject(GameObject obj)
        {
			// Free means inactive, so deactivating is all a return needs.
			obj.SetActive(false);
        }
    }
}
