/*
 * Keeps global pointer state in static properties fed by EventSystem pointer events on this
 * object. Down and up events set the pressed and just flags and, for pointer ids 0 to 4, the
 * matching touch slot. LateUpdate clears the just flags, so other scripts see them as one-frame
 * signals.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace H.Games.SlingDrift
{
	//Input helper
	public class InputController : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
	{
		public struct Touch
        {
			public int id;
			public bool pressed;
			public bool justPressed;
			public bool justReleased;
			public Vector2 position;
			public Vector2 positionNormalized;
        }

		public const int MAX_TOUCHES = 5;

		/// <summary>
		/// All pointers share this flag, so any release clears it even while another finger is
		/// down.
		/// </summary>
		public static bool pressed { get; private set; }
		public static bool justPressed { get; private set; }
		public static bool justReleased { get; private set; }
		public static Vector2 position { get; private set; }
		public static Vector2 positionNormalized { get; private set; }
		public static Touch[] touches { get; private set; }
		public static Touch lastTouch { get; private set; }

		void Awake()
		{
			position = Vector2.zero;
			positionNormalized = Vector2.zero;
			touches = new Touch[MAX_TOUCHES];
			for (int a = 0; a < MAX_TOUCHES; a++)
            {
				touches[a].id = a;
				touches[a].pressed = false;
				touches[a].position = Vector2.zero;
				touches[a].positionNormalized = Vector2.zero;
			}

			RefreshInput();
		}

		void LateUpdate()
		{
			RefreshInput();
		}

		void RefreshInput()
        {
			justPressed = false;
			justReleased = false;

			for (int a = 0; a < MAX_TOUCHES; a++)
			{
				touches[a].justPressed = false;
				touches[a].justReleased = false;
			}
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			pressed = false;
			justReleased = true;
			HandleTouch(false, eventData);
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			pressed = true;
			justPressed = true;
			position = eventData.position;
			positionNormalized = new Vector2(position.x / Screen.width, position.y / Screen.height);

			HandleTouch(true, eventData);
		}

		private void HandleTouch(bool down, PointerEventData eventData)
        {
			int id = eventData.pointerId;
			
			// Mouse buttons report negative ids and ids of 5 or more don't fit the array, so those
			// pointers update only the global flags.
			if (id < MAX_TOUCHES && id >= 0)
			{
				touches[id].pressed = down;
				touches[id].justPressed = down;
				touches[id].justReleased = !down;
				touches[id].position = eventData.position;
				touches[id].positionNormalized = new Vector2(eventData.position.x / Screen.width, eventData.position.y / Screen.height);

				// Touch is a struct, so this stores a copy taken now.
				lastTouch = touches[id];
			}
		}
	}
}
