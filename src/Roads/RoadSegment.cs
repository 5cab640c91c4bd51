using UnityEngine;

namespace H.Games.SlingDrift.Roads
{
    public class RoadSegment : MonoBehaviour
    {
        /// <summary>
        /// The values go in quarter-turn order (Up, Left, Down, Right). That is why adding 2 modulo
        /// 4 gives the opposite direction, and adding the number of quarter turns gives the rotated
        /// direction.
        /// </summary>
        public enum Direction { Up = 0, Down = 2, Left = 1, Right = 3 };
        public Direction direction;

        public bool forceStraightSegmentAfter;

        public bool isCheckpoint;

        /// <summary>
        /// Random.Range(0, 100) returns 0 to 99 and the test is &lt;, so a value of 30 activates
        /// coins 30% of the time.
        /// </summary>
        public int coinsChance = 0;

		private PivotPointController[] pivots;
        private ComboCheckpoint[] checkpoints;
		private SpriteRenderer[] sprites;
        private CoinSet coins;

		/// <summary>
		/// Start this instance.
		/// </summary>
		void Start () {
			InitIfNeeded();
			SetPivotActive(false);
			GetSprites();
		}

        /// <summary>
        /// Resetting this instance
        /// To be called by TrackBuilder after segment is get from pool 
        /// </summary>
        public void Reset()
        {
            // Initialization is lazy because TrackBuilder may reset a pooled segment before its
            // Start has run.
            InitIfNeeded();
            for (int i = 0; i < pivots.Length; i++)
            {
                pivots[i].Reset();
            }
			
			SetPivotActive(false);

            for (int i = 0; i < checkpoints.Length; i++)
            {
                checkpoints[i].Reset();
            }

            if (coins != null)
            {
                // Coins are rolled again every time the segment comes out of the pool.
                if (Random.Range(0, 100) < coinsChance)
                    coins.SetActive(true);
                else
                    coins.SetActive(false);
            }
        }

		/// <summary>
		/// Raises the trigger enter2 d event.
		/// </summary>
		/// <param name="col">Col.</param>
		void OnTriggerEnter2D(Collider2D col) {
			if (col.tag == Reg.TAG_CAR) {
				SetPivotActive (true);
			}
		}

        /// <summary>
        /// Raises the trigger exit2 d event.
        /// </summary>
        /// <param name="col">Col.</param>
        void OnTriggerExit2D(Collider2D col)
        {
            if (col.tag == Reg.TAG_CAR)
            {
                SetPivotActive(false);

                // A segment without checkpoints neither adds to the combo nor clears it.
                if (checkpoints.Length > 0)
                {
                    int checkpointsPassed = 0;
                    for (int i = 0; i < checkpoints.Length; i++)
                    {
                        if (checkpoints[i].scored)
                            checkpointsPassed++;
                    }

                    // The combo counts only when every checkpoint on the segment has been scored.
                    if (checkpointsPassed == checkpoints.Length)
                    {
                        // one more track segment correctly drifted
                        GameController.GetInstance().AddCombo(1);
                    }
                    else
                    {
                        // not counting this, cancel combo streak
                        GameController.GetInstance().ClearCombo();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the amount of pivots placed on this segment
        /// </summary>
        /// <returns>The pivots count.</returns>
        public int GetPivotsCount()
        {
            InitIfNeeded();
            return pivots.Length;
        }

        /// <summary>
        /// Sets the pivots active.
        /// </summary>
        /// <param name="value">If set to <c>true</c> value.</param>
        public void SetPivotActive(bool value)
        {
            InitIfNeeded();
            for (int i = 0; i < pivots.Length; i++)
			{
                // The used flags are cleared on every toggle, so a pivot can score again each time
                // the car passes.
                pivots[i].used = false;
                pivots[i].SetActive(value);
				
				// let pivot know from which segment it was activated in order to properly adjust its score on activation
				pivots[i].SetParentSegment(this);
			}
        }

		/// <summary>
		/// Sets the color.
		/// </summary>
		/// <param name="newColor">New color.</param>
		public void SetColor(Color newColor) {

			if (sprites == null) {
				GetSprites ();
			}

			for (int i = 0; i < sprites.Length; i++) {
				sprites[i].color = newColor;
			}

            // Expects the pivots to be cached already by InitIfNeeded through Start, Reset or
            // SetPivotActive.
            for (int i = 0; i < pivots.Length; i++)
            {
                pivots[i].RefreshColor();
            }
        }

        /// <summary>
        /// Gets the begin transform from child object named "Begin".
        /// </summary>
        /// <returns>Transform</returns>
        public Transform GetBeginTransform()
        {
            // The child tree, including inactive children, is searched on every call. Returns the
            // first depth-first match, or null if there is none.
            GameObject obj = Reg.FindInChildrenIncludingInactive (gameObject, "Begin");

			if (obj != null) {
				return obj.transform;
			}
            return null;

        }

        /// <summary>
        /// Gets the end transform from child object named "End".
        /// </summary>
        /// <returns>Transform</returns>
        public Transform GetEndTransform()
        {
			GameObject obj = Reg.FindInChildrenIncludingInactive (gameObject, "End");

			if (obj != null) {
				return obj.transform;
			}
            return null;

        }

		/// <summary>
		/// Gets the sprites.
		/// </summary>
		private void GetSprites() {
			sprites = GetComponentsInChildren<SpriteRenderer>();
		}

		/// <summary>
		/// Gets the pivots, checkpoints and coins if not yet cached.
		/// </summary>
		private void InitIfNeeded() {
            // Pivots and checkpoints are gathered including inactive children. Each array is
            // gathered once and reused for as long as the segment is pooled.
            if (pivots == null)
            {
                // including inactive
                pivots = GetComponentsInChildren<PivotPointController>(true);
            }

            if (checkpoints == null)
            {
                checkpoints = GetComponentsInChildren<ComboCheckpoint>(true);
            }

            if (coins == null)
            {
                coins = GetComponentInChildren<CoinSet>();
            }
		}
	}
}
