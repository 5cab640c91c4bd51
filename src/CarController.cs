/*
 * Drives the player car in a 2D sling-drift game. Outside a drift it is pushed along one axis;
 * while input is held it tethers to the nearest usable pivot with a DistanceJoint2D and is pushed
 * around it. Update handles input, pivot choice, scoring, body rotation and effects, and
 * FixedUpdate applies the forces; both do nothing until running is set or once crashed is set. The
 * axis heading dir is re-derived when a drift ends and feeds movement, checkpoints and respawn.
 * GameController supplies tuning and scoring, and AudioManager plays the matching sounds.
 */
namespace H.Games.SlingDrift
{
	using System.Collections.Generic;
	using UnityEngine;

	public class CarController : MonoBehaviour
	{
		#region Types

		[System.Serializable]
		public struct CarSkin
		{
			public string id;
			public Sprite sprite;
		}

		public struct Checkpoint
		{
			public Transform transform;
			public Vector2 direction;
		}

		#endregion

		#region Constants

		/// <summary>
		/// Farthest distance at which a pivot can be chosen; UpdateBody also uses it as the rate of
		/// its body-rotation Slerp.
		/// </summary>
		public const float PIVOT_ACTIVATION_DISTANCE = 15f;

		#endregion

		#region Public Fields

		public Transform[] tires = new Transform[2];
		public GameObject carBody;
		public SlingLine slingLine;
		public ObjectPool tireTrailsPool;
		public SpriteRenderer spriteCar;
		public SpriteRenderer spriteShadow;
		public CarSkin[] carSkins;
		public GameObject comboTrail;
		public ParticleSystem particlesFriction;
		public GameObject particlesExplosion;
		public ParticleSystem[] particlesDriftSmoke;
		public ParticleSystem[] particlesBoost;
		public GameObject particlesSpeed;

		[HideInInspector]
		public bool running = false;
		[HideInInspector]
		public bool crashed = false;

		public float frictionComboTime = 0.5f;
		public Vector2 initialVelocity = new Vector2(0f, 1f);
		public float maxVelocity = 7f;
		public float boostMaxVelocity = 30f;
		public float drag = 1f;
		public float rotationSpeedMultiplier = 1.25f;
		public float pivotDriftAngle = 45f;
		public float preDriftBoost = 1.5f;
		public float postDriftWobbleSpeed = 4f;
		public float postDriftWobbleIntensity = 60f;
		public float continueBackDistance = 1f;

		#endregion

		#region Private Fields

		/// <summary>
		/// Start value of wobbleTimer after a drift ends; as it counts to zero the sine in
		/// UpdateBody sweeps about half a cycle.
		/// </summary>
		private float postDriftWobbleTime = 3.14f;
		private bool boostActive = false;
		private bool preDriftBoostActive = false;
		private Vector2 vel = Vector2.zero;
		private Vector2 dir = Vector2.zero;
		private List<PivotPointController> allPivots = new List<PivotPointController>();
		private Transform referenceTransform = null;
		/// <summary>
		/// Set to +1 or -1 when a joint attaches; it is the sign of both the drift tilt and the
		/// post-drift wobble.
		/// </summary>
		private int rotationDir = 0;
		private float wobbleTimer = 0f;
		private PivotPointController nearestPivot;
		private PivotPointController currentPivot;
		private float currentPivotHoldTime = 0f;
		private DistanceJoint2D joint;
		private Rigidbody2D rb;
		private Transform checkpointTransform = null;
		private Vector2 checkpointDirection = Vector2.zero;
		private GameObject[] tireTrails = new GameObject[2];
		private float frictionParticleTimer = 0f;
		private float frictionTimer = 0f;
		private float boostEffectTimer = 0f;

		#endregion

		#region Unity

		private void Start()
		{
			SlingDriftCustomConfig config = null;
			// Inspector values stay in use unless a GameController with a config exists;
			// maxVelocity then comes from the config's startSpeed.
			if (GameController.GetInstance() != null)
			{
				config = GameController.GetInstance().config;
			}

			if (config != null)
			{
				// Copy configs from the config object
				frictionComboTime = config.frictionComboTime;
				initialVelocity = config.initialVelocity;
				maxVelocity = config.startSpeed;
				boostMaxVelocity = config.boostMaxVelocity;
				drag = config.drag;
				rotationSpeedMultiplier = config.rotationSpeedMultiplier;
				pivotDriftAngle = config.pivotDriftAngle;
				postDriftWobbleSpeed = config.postDriftWobbleSpeed;
				postDriftWobbleIntensity = config.postDriftWobbleIntensity;
				continueBackDistance = config.continueBackDistance;
				preDriftBoost = config.preDriftBoost;
			}

			vel = initialVelocity;

			RefreshPivotsList();
			CalculateCurrentDirection();
			joint = GetComponent<DistanceJoint2D>();
			joint.enabled = false;
			rb = GetComponent<Rigidbody2D>();
			SetBoostParticlesAlpha(0f);
		}

		private void Update()
		{
			if (!running || crashed)
			{
				return;
			}

			// Ensure velocity is set
			if (Mathf.Approximately(vel.magnitude, 0f))
			{
				vel = dir;
			}

			// Search for the nearest unused pivot (regardless of input)
			SearchForNearestPivot();
			
			// While input is held and no joint is attached, ConnectPivot is retried every frame.
			// For a pivot still ahead it only arms the pre-drift boost, so the joint attaches once
			// the car draws level with the pivot. Releasing the input ends any drift.
			if (InputController.pressed == true)
			{
				// "Spring" to nearest pivot
				if (currentPivot == null && nearestPivot != null)
				{
					ConnectPivot(nearestPivot);
				}
			}
			else
			{
				ConnectPivot(null);
			}

			// Update visual car body
			UpdateBody();

			if (currentPivot != null)
			{
				// Continuing drifting
				float timeSlice = GameController.GetInstance().GetScoringInterval();
				// Each full scoring interval of hold time adds one buffered point and keeps the
				// remainder, e.g. a 0.5 s interval and a 1.3 s hold give two points with 0.3 s
				// carried.
				currentPivotHoldTime += Time.deltaTime;
				if (currentPivotHoldTime >= timeSlice)
				{
					currentPivotHoldTime -= timeSlice;
					GameController.GetInstance().AddBufferedScore(1);
				}
			}

			// Update tire trail positions
			if (currentPivot != null || preDriftBoostActive)
			{
				for (int i = 0; i < tireTrails.Length; ++i)
				{
					// Recycle old trail or get a new one
					if (tireTrails[i] == null)
					{
						// A missing trail is taken from the pool and cleared of its old points. If
						// none is free, that tire is skipped this frame and retried next frame.
						tireTrails[i] = tireTrailsPool.GetFreeObject();
						if (tireTrails[i] != null)
						{
							tireTrails[i].GetComponent<TrailRenderer>().Clear();
						}
						else
						{
							continue;
						}
					}
					
					tireTrails[i].transform.position = tires[i].position;
				}

				// Enable/disable car drift smoke
				for (int i = 0; i < particlesDriftSmoke.Length; ++i)
				{
					if (particlesDriftSmoke[i].isPlaying == false)
					{
						particlesDriftSmoke[i].Play();
					}
				}
			}
			else
			{
				for (int i = 0; i < tireTrails.Length; ++i)
				{
					tireTrails[i] = null;
				}

				// Enable/disable car drift smoke
				for (int i = 0; i < particlesDriftSmoke.Length; ++i)
				{
					if (particlesDriftSmoke[i].isPlaying == true)
					{
						particlesDriftSmoke[i].Stop();
					}
				}
			}

			// Update friction effect
			frictionParticleTimer = Mathf.MoveTowards(frictionParticleTimer, 0f, Time.deltaTime);

			// SetFritcionEffect refills frictionParticleTimer to 0.25 s and it decays here, so
			// contact counts as continuous while calls come within 0.25 s. frictionTimer measures
			// that contact. The extreme score is given once per contact, on the frame it first
			// reaches frictionComboTime times the speed factor (e.g. 0.5 × 1.2 = 0.6 s). Particles
			// and the slide sound start after 0.1 s.
			if (frictionParticleTimer > 0)
			{
				float oldFrictionTimer = frictionTimer;
				frictionTimer += Time.deltaTime;
				float fricitonComboTimeScaled = frictionComboTime * GameController.GetInstance().GetSpeedFactor();
				if (frictionTimer >= fricitonComboTimeScaled && oldFrictionTimer < fricitonComboTimeScaled) {
					GameController.GetInstance().AddExtremeScore();
				}
				if (particlesFriction.isPlaying == false && frictionTimer >= 0.1f)
				{
					particlesFriction.Play();
					AudioManager.GetInstance().PlaySound(AudioManager.Sfx.Slide);
				}
			}
			else
			{
				frictionTimer = 0f;
				if (particlesFriction.isPlaying == true)
				{
					particlesFriction.Stop();
					AudioManager.GetInstance().PlaySound(AudioManager.Sfx.Slide, false);
				}
			}

			// Update boost effect
			boostEffectTimer = Mathf.MoveTowards(boostEffectTimer, 0f, Time.deltaTime);
			// Alpha is the squared timer, clamped to 1. From the 1.25 set by SetBoostActive it
			// stays 1 for 0.25 s, is 0.25 at 0.5 s remaining, and is 0 at the end.
			SetBoostParticlesAlpha(Mathf.Clamp(boostEffectTimer * boostEffectTimer, 0f, 1f));
			particlesSpeed.SetActive((boostEffectTimer > 0));
			particlesSpeed.transform.rotation = Quaternion.Euler(new Vector3(0, 0, GetRotationFromDir()));

			// Combo feedback
			if (GameController.GetInstance() != null)
			{
				comboTrail.SetActive(GameController.GetInstance().IsComboActive());
			}
		}

		private void FixedUpdate()
		{
			if (!running || crashed)
			{
				return;
			}

			// Center car on corridors
			Vector2 centerImpulse = Vector2.zero;
			// With a corridor reference set, a push of 0.1 moves the car toward the reference
			// across its heading axis. Within 0.1 units the reference is cleared and the
			// cross-axis velocity is zeroed. The push is only added in the non-drift branch below.
			if (referenceTransform)
			{
				float centerForce = 0.1f;
				Vector2 centerImpulseLimiter = rb.velocity;
				if (Mathf.Abs(dir.x) > Mathf.Abs(dir.y))
				{
					if (Mathf.Abs(transform.position.y - referenceTransform.position.y) > 0.1f)
					{
						centerImpulse.y = (referenceTransform.position - transform.position).normalized.y * centerForce;
					}
					else
					{
						referenceTransform = null;
						centerImpulseLimiter.y = 0f;
						rb.velocity = centerImpulseLimiter;
					}
				}
				else
				{
                    if (Mathf.Abs(transform.position.x - referenceTransform.position.x) > 0.1f)
					{
						centerImpulse.x = (referenceTransform.position - transform.position).normalized.x * centerForce;
					}
					else
					{
						referenceTransform = null;
						centerImpulseLimiter.x = 0f;
						rb.velocity = centerImpulseLimiter;
					}
				}
			}

			if (currentPivot != null)
			{
				referenceTransform = null;
				// Rotate car around pivot
				Vector2 currentVelocity = rb.velocity;
				Vector2 pivotDistance = currentPivot.transform.position - transform.position;
				// (y, -x) of the pivot vector is tangent to the circle the joint holds the car on.
				// Each sign is flipped to agree with the current velocity so the car keeps
				// circling the same way. E.g. a pivot at (1,0) gives (0,-1), which flips to (0,1)
				// when moving up.
				Vector2 targetDir = new Vector2(pivotDistance.y, -pivotDistance.x);
				// Invert when moving forward/backwards
				if (currentVelocity.x > 0 && targetDir.x < 0 || currentVelocity.x < 0 && targetDir.x > 0)
				{
					targetDir.x = -targetDir.x;
				}
				if (currentVelocity.y > 0 && targetDir.y < 0 || currentVelocity.y < 0 && targetDir.y > 0)
				{
					targetDir.y = -targetDir.y;
				}

				vel = targetDir.normalized;

				rb.AddForce(vel * maxVelocity * rotationSpeedMultiplier);
			}
			else
			{
				// Only the heading axis is driven: the cross component of vel is zeroed, and the
				// cross velocity decays by drag per second, e.g. drag 1 removes 0.5 of sideways
				// speed in 0.5 s.
				Vector2 currentVelocity = rb.velocity;
				// Only move over predefined direction or, if not moving, predefined priority
				if (Mathf.Abs(dir.x) > Mathf.Abs(dir.y))
				{
					vel.y = 0f;
					currentVelocity.y = Mathf.MoveTowards(currentVelocity.y, 0f, drag * Time.fixedDeltaTime);
				}
				else
				{
					vel.x = 0f;
					currentVelocity.x = Mathf.MoveTowards(currentVelocity.x, 0f, drag * Time.fixedDeltaTime);
				}

				rb.velocity = currentVelocity + centerImpulse;

				// This value scales the force added each step; no speed clamp is applied here.
				float currentMaxVelocity = boostActive ? boostMaxVelocity : maxVelocity;
				if (preDriftBoostActive)
				{
					currentMaxVelocity *= preDriftBoost;
				}

				rb.AddForce(vel * currentMaxVelocity);

				// Adjust engine pitch
				float targetPitch = ((currentMaxVelocity / maxVelocity) - 1f) * 0.25f + 1f;
				float currentPitch = AudioManager.GetInstance().GetSound(AudioManager.Sfx.Engine).pitch;
				AudioManager.GetInstance().GetSound(AudioManager.Sfx.Engine).pitch = Mathf.MoveTowards(currentPitch, targetPitch, Time.deltaTime * 0.5f);
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// The boost and stage-completed sounds play only on an off-to-on change. The 1.25 s visual
		/// effect restarts on every call, including one that turns boost off.
		/// </summary>
		public void SetBoostActive(bool value)
		{
			if (boostActive == false && value == true)
			{
				AudioManager.GetInstance().PlaySound(AudioManager.Sfx.Boost);
				AudioManager.GetInstance().PlaySound(AudioManager.Sfx.StageCompleted);
			}

			boostActive = value;
			boostEffectTimer = 1.25f;
		}

		public void CenterMovement(Transform refTransform)
		{
			referenceTransform = refTransform;
		}

		public Vector2 GetCurrentDirection()
		{
			return dir;
		}

		/// <summary>
		/// Turns the body to the angle of the reversed velocity plus 90 degrees, and does nothing
		/// while the car is stopped. During a drift it tilts by pivotDriftAngle toward rotationDir;
		/// after release it wobbles with a fading sine. E.g. right after release the intensity is
		/// 60 and the offset is -30 + sin(3.14)×60 ≈ -30. The rotation eases in with Slerp instead
		/// of snapping.
		/// </summary>
		private void UpdateBody()
		{
			if (!Mathf.Approximately(rb.velocity.magnitude, 0f))
			{
				Vector3 reverseVelocity = (carBody.transform.position - (carBody.transform.position + (Vector3)rb.velocity));
				float angle = Mathf.Atan2(reverseVelocity.y, reverseVelocity.x) * Mathf.Rad2Deg;

				if (currentPivot != null)
				{
					angle += rotationDir * pivotDriftAngle;
				}
				else if (wobbleTimer > 0)
				{
					wobbleTimer -= Time.deltaTime * postDriftWobbleSpeed;
					float wobbleIntensity = postDriftWobbleIntensity * (wobbleTimer / postDriftWobbleTime);
					float wobbleValue = -(wobbleIntensity / 2) + (Mathf.Sin(wobbleTimer) * wobbleIntensity);
					angle -= wobbleValue * rotationDir;
				}

				Quaternion targetOrientation = Quaternion.AngleAxis(angle + 90f, Vector3.forward);
				carBody.transform.localRotation = Quaternion.Slerp(carBody.transform.localRotation, targetOrientation, Time.deltaTime * PIVOT_ACTIVATION_DISTANCE);
			}
		}

		/// <summary>
		/// Snaps vel to its dominant axis, e.g. (0.8, -0.3) gives (1,0). A tie goes to y, and zero
		/// counts as positive, so (0,0) gives (0,1).
		/// </summary>
		private void CalculateCurrentDirection()
		{
			dir = Vector2.zero;
			if (Mathf.Abs(vel.x) > Mathf.Abs(vel.y))
			{
				dir.x = vel.x >= 0 ? 1 : -1;
			}
			else
			{
				dir.y = vel.y >= 0 ? 1 : -1;
			}
		}

		/// <summary>
		/// Picks the closest active pivot within PIVOT_ACTIVATION_DISTANCE. Used pivots are skipped
		/// unless fewer than two are active. The pivot being held never counts as used, so it stays
		/// selectable during its own drift.
		/// </summary>
		private void SearchForNearestPivot()
		{
			int pivotCount = allPivots.Count;
			Vector3 playerPosition = transform.position;
			float minPivotDistance = float.PositiveInfinity;

			// Count active (on-screen) pivots
			int totalActivePivots = 0;
			for (int j = 0; j < pivotCount; ++j)
			{
				if (allPivots[j].active)
				{
					++totalActivePivots;
				}
			}

			nearestPivot = null;
			for (int j = 0; j < pivotCount; ++j)
			{
				bool used = allPivots[j].used && allPivots[j] != currentPivot;
				// Skip oscreen pivots
				if (allPivots[j].active == false)
				{
					continue;
				}

				// Skip used pivot
				if (used == true)
				{
					// ... unless the is only one left
					if (totalActivePivots >= 2)
					{
						continue;
					}
				}

				float dist = (allPivots[j].transform.position - playerPosition).magnitude;

				if (dist <= PIVOT_ACTIVATION_DISTANCE && dist < minPivotDistance)
				{
					minPivotDistance = dist;
					nearestPivot = allPivots[j];
				}
			}
		}

		/// <summary>
		/// The crashed guard makes repeat calls do nothing. Setting crashed also halts Update and
		/// FixedUpdate until a respawn clears it.
		/// </summary>
		public void OnDeath()
		{
			if (crashed)
			{
				return;
			}

			AudioManager.GetInstance().PlaySound(AudioManager.Sfx.Crash);
			AudioManager.GetInstance().PlaySound(AudioManager.Sfx.Drift, false);
			AudioManager.GetInstance().PlaySound(AudioManager.Sfx.Slide, false);

			frictionParticleTimer = 0f;
			particlesFriction.Stop();

			particlesExplosion.SetActive(true);
			particlesSpeed.SetActive(false);
			SetBoostParticlesAlpha(0f);
			comboTrail.SetActive(false);
			crashed = true;
			boostActive = false;
			TintBody(Color.black);
			slingLine.Disconnect();
			joint.enabled = false;
		}

		public bool IsAnyCheckpointSaved()
		{
			return checkpointTransform != null;
		}

		/// <summary>
		/// Needs a saved checkpoint (see IsAnyCheckpointSaved), because checkpointTransform is read
		/// without a check. The car is set continueBackDistance behind it along the saved heading,
		/// e.g. heading (1,0) and distance 1 put it one unit to the left. Its velocity is zero, so
		/// Update restarts it along that heading.
		/// </summary>
		public void SetPositionToLastCheckpoint()
		{
			TintBody(Color.white);
			rb.velocity = Vector2.zero;
			vel = Vector2.zero;
			dir = checkpointDirection;
			vel = Vector2.zero;
			joint.enabled = false;
			boostActive = false;
			referenceTransform = null;
			crashed = false;
			currentPivot = null;
			nearestPivot = null;
			particlesExplosion.SetActive(false);

			transform.position = checkpointTransform.position - (Vector3)dir * continueBackDistance;
			Vector3 targetRotation = Vector3.zero;
			targetRotation.z = GetRotationFromDir();
			carBody.transform.rotation = Quaternion.Euler(targetRotation);
			frictionParticleTimer = 0f;
		}

		public void SaveCheckpoint(Transform pointTransform)
		{
			if (pointTransform != null)
			{
				checkpointTransform = pointTransform;
				checkpointDirection = dir;
			}
		}

		public void RefreshPivotsList(bool includeInactive = false)
		{
			if (includeInactive)
			{
				allPivots = new List<PivotPointController>(Reg.FindObjectsOfTypeAll<PivotPointController>(null));
			}
			else
			{
				allPivots = new List<PivotPointController>(Object.FindObjectsOfType<PivotPointController>());
			}
		}

		/// <summary>
		/// Null ends a drift: if one was active, it stops the drift sound, re-derives dir from the
		/// last tangent in vel and starts the wobble. With a pivot, the angle between the velocity
		/// and the line to the pivot decides. At 90 degrees or more the joint attaches, the pivot
		/// is marked used, and its checkpoint is saved if it was unused. Below 90 only the
		/// pre-drift boost is armed, which lasts until the next call.
		/// </summary>
		private void ConnectPivot(PivotPointController pivot)
		{
			preDriftBoostActive = false;

			if (pivot == null)
			{
				if (currentPivot != null)
				{
					AudioManager.GetInstance().PlaySound(AudioManager.Sfx.Drift, false);
					CalculateCurrentDirection();
					wobbleTimer = postDriftWobbleTime;
				}
				joint.enabled = false;
				joint.connectedBody = null;
				currentPivot = null;
				currentPivotHoldTime = 0f;
				slingLine.Disconnect();
			}
			else
			{
				Vector2 dirVector = ((Vector2)transform.position + rb.velocity) - (Vector2)transform.position;
				Vector2 pivotVector = pivot.transform.position - transform.position;

				float angle = Vector2.Angle(pivotVector, dirVector);

				bool connectSuccess = slingLine.Connect(pivot.transform);
				if (connectSuccess)
				{
					pivot.Bounce();
				}
				AudioManager.GetInstance().PlaySound(AudioManager.Sfx.Drift);

				if (angle >= 90f)
				{
					// Save checkpoint
					if (!pivot.used)
					{
						SaveCheckpoint(pivot.GetSegmentCheckpoint());
					}

					// Fix spring to pivot 
					joint.connectedBody = pivot.rb;
					joint.enabled = true;
					currentPivot = pivot;
					currentPivot.used = true;
					currentPivotHoldTime = 0f;

                    // Rotation
                    if (Mathf.Abs(rb.velocity.y) > Mathf.Abs(rb.velocity.x))
					{
						// When moving mostly vertically, going up with the pivot to the right, or
						// down with it to the left, gives -1; anything else gives +1.
						if (rb.velocity.y > 0 && pivot.transform.position.x > transform.position.x || rb.velocity.y < 0 && pivot.transform.position.x < transform.position.x)
						{
							rotationDir = -1;
						}
						else
						{
							rotationDir = 1;
						}
					}
					else
					{
						// When moving mostly horizontally, going right with the pivot below, or
						// left with it above, gives -1; anything else gives +1.
						if (rb.velocity.x > 0 && pivot.transform.position.y < transform.position.y || rb.velocity.x < 0 && pivot.transform.position.y > transform.position.y)
						{
							rotationDir = -1;
						}
						else
						{
							rotationDir = 1;
						}
					}
				}
				else
				{
					preDriftBoostActive = true;
				}
			}
		}

		/// <summary>
		/// Fricton effect does not require any intervals
		/// </summary>
		public void SetFritcionEffect(bool enable) {
			frictionParticleTimer = 0.25f;
		}

		private void TintBody(Color color)
		{
			SpriteRenderer spriteRenderer = carBody.GetComponentInChildren<SpriteRenderer>();
			if (spriteRenderer != null)
			{
				spriteRenderer.color = color;
			}
		}

		/// <summary>
		/// Systems already at the requested alpha are skipped, so per-frame calls with an unchanged
		/// value leave the modules untouched.
		/// </summary>
		private void SetBoostParticlesAlpha(float value)
		{
			for(int i = 0; i < particlesBoost.Length; i++)
			{
				if (Mathf.Approximately(particlesBoost[i].main.startColor.color.a, value)) continue;

				ParticleSystem.MainModule main = particlesBoost[i].main;
				ParticleSystem.MinMaxGradient gradient = main.startColor;
				ParticleSystem.TrailModule trails = particlesBoost[i].trails;

				Color c = Color.white;
				c.a = value;
				gradient.color = c;
				main.startColor = gradient;

				if (trails.enabled)
				{
					trails.colorOverTrail = gradient;
				}
			}
		}

		private float GetRotationFromDir()
		{
			if (dir.y < 0)
			{
				return -180;
			}
			else if (dir.x > 0)
			{
				return -90;
			}
			else if (dir.x < 0)
			{
				return -270;
			}

			return 0;
		}

		public void SetSkin(Sprite sprite)
		{
			spriteCar.sprite = sprite;
			spriteShadow.sprite = sprite;
		}

		/// <summary>
		/// Every matching entry is applied, so with duplicate ids the last one wins; an unknown id
		/// leaves the sprite unchanged.
		/// </summary>
		public void SetSkin(string skinId)
		{
			for(int i = 0; i < carSkins.Length; i++)
			{
				if (carSkins[i].id == skinId)
				{
					SetSkin(carSkins[i].sprite);
				}
			}
		}

		#endregion
	}
}
