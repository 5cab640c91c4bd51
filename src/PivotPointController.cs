/*
 * A point the car can pivot around. Its active state shows as a white or gray sprite, and Bounce
 * plays a short scale dip plus any child particles. GetSegmentCheckpoint returns the start of its
 * road segment only when both the pivot and the segment are checkpoints.
 */
using UnityEngine;
using H.Games.SlingDrift.Roads;

namespace H.Games.SlingDrift
{
    public class PivotPointController : MonoBehaviour
    {
        public bool active;
		public bool used;
		public bool checkpoint = true;

		private SpriteRenderer sprite;
		private float bounceTimer = 1;
		private RoadSegment parentSegment;
		private float scale = 0.7f;
		private ParticleSystem particles;

        public Rigidbody2D rb { get; private set; }

		private void Awake()
        {
            rb = GetComponent<Rigidbody2D>();
            sprite = GetComponent<SpriteRenderer>();
			particles = GetComponentInChildren<ParticleSystem>(true);
		}

        void Start()
        {
            Reset();
			// Base scale is read after Reset and replaces the 0.7 default.
			scale = transform.localScale.x;
		}

		void Update()
        {
			if (bounceTimer < 1)
			{
				bounceTimer += Time.deltaTime * 2;
				if (bounceTimer > 1)
				{
					bounceTimer = 1;
				}

				// Over half a second, t runs from 0 to 1: scale is base−0.1 at 0, base at 0.25 and
				// base−0.2 at 0.75, and it ends at base−0.1.
				float newScale = scale - 0.1f + Mathf.Sin(Mathf.PI * bounceTimer * 2) * 0.1f;
				transform.localScale = new Vector3(newScale, newScale, 1);
			}
		}

		public void Reset()
        {
            transform.rotation = Quaternion.identity;
			used = false;
			bounceTimer = 1;
			RefreshColor();
        }

		public void SetActive(bool value)
        {
            active = value;
			RefreshColor();
        }

		public void RefreshColor()
        {
			sprite.color = active ? Color.white : Color.gray;
		}

		public void Bounce()
        {
			bounceTimer = 0;

			if (particles != null)
			{
				particles.Play();
			}
		}

		public void SetParentSegment(RoadSegment segment)
        {
			parentSegment = segment;
		}

		public Transform GetSegmentCheckpoint()
        {
			if (checkpoint && parentSegment != null && parentSegment.isCheckpoint)
            {
				return parentSegment.GetBeginTransform();
			}
			else
            {
				return null;
            }
        }
    }
}
