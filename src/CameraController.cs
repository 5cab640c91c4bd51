/*
 * Follows the car with a camera that leads it by offset units along its direction of travel,
 * easing there with SmoothDamp over about smoothing seconds. Once the car has crashed the lead is
 * dropped and the camera settles on the car itself.
 */
namespace H.Games.SlingDrift
{
	using UnityEngine;

	public class CameraController : MonoBehaviour
	{
		#region Public Fields

		public CarController target;
		public float offset = 3f;
		public float smoothing = 0.1f;

		#endregion

		#region Private Fields

		private CarController targetCar;
		private Rigidbody2D targetRb;
		private Vector3 lastCarForward = Vector3.zero;
		private Vector3 velocity = Vector3.zero;

		#endregion

		#region Unity

		private void Start()
		{
			targetCar = target.GetComponent<CarController>();
			targetRb = target.GetComponent<Rigidbody2D>();

			lastCarForward.y = offset;
		}

		private void Update()
		{
			Vector3 targetPosition = target.transform.position;
			if (!targetCar.crashed)
			{
				Vector3 currForward = targetRb.velocity.normalized;
				if (currForward.magnitude > 0)
				{
					lastCarForward = currForward;
				}
				else
				{
					currForward = lastCarForward;
					if (currForward.magnitude > 0)
					{
						currForward = targetCar.GetCurrentDirection();
					}
				}

				targetPosition.x += currForward.x * offset;
				targetPosition.y += currForward.y * offset;
			}

			// A fixed depth keeps the camera in front of the 2D scene whatever the car's z.
			targetPosition.z = -10f;

			transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref velocity, smoothing);
		}

		#endregion
	}
}
