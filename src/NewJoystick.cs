/*
 * On-screen joystick on a UI RectTransform of a screen space canvas. A touch that begins inside its
 * rect is tracked until it ends: JoystickInput is that touch's offset from the rect's centre divided
 * by the radius (half the rect's smaller side), clamped to a magnitude of 1, and it goes back to
 * zero when the touch is released. Touches that begin elsewhere are ignored.
 */
using UnityEngine;

namespace MelsaVex.VRSystem
{
	public class NewJoystick : MonoBehaviour
	{
		public static NewJoystick Singleton = null;

		private RectTransform rectTransform = null;
		private int trackedFingerId = -1;
		private Vector2 joystickInput = Vector2.zero;

		void Awake()
		{
			Singleton = this;
			rectTransform = GetComponent<RectTransform>();
		}

		/// <summary>
		/// Each axis is within [-1, 1]: e.g. a touch at the right edge of the centre line gives (1, 0).
		/// </summary>
		public Vector2 JoystickInput
		{
			get { return joystickInput; }
		}

		void Release()
		{
			trackedFingerId = -1;
			joystickInput = Vector2.zero;
		}

		// The rect is local to the pivot, which sits at rectTransform.position on screen.
		Vector2 GetLocalPosition(Vector2 screenPosition)
		{
			Vector2 pivot = rectTransform.position;
			return screenPosition - pivot;
		}

		bool IsInside(Vector2 screenPosition)
		{
			return rectTransform.rect.Contains(GetLocalPosition(screenPosition));
		}

		Vector2 GetInput(Vector2 screenPosition)
		{
			Rect rect = rectTransform.rect;
			float radius = 0.5f * Mathf.Min(rect.width, rect.height);
			if (radius <= 0.0f)
				return Vector2.zero;

			Vector2 offset = GetLocalPosition(screenPosition) - rect.center;
			return Vector2.ClampMagnitude(offset / radius, 1.0f);
		}

		void Update()
		{
			if (!rectTransform)
				return;

			bool trackedTouchIsDown = false;

			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch touch = Input.GetTouch(i);

				if (trackedFingerId == -1 && touch.phase == TouchPhase.Began && IsInside(touch.position))
					trackedFingerId = touch.fingerId;

				if (touch.fingerId == trackedFingerId)
				{
					if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
					{
						Release();
					}
					else
					{
						joystickInput = GetInput(touch.position);
						trackedTouchIsDown = true;
					}
				}
			}

			// The tracked touch may vanish without an Ended phase being seen.
			if (!trackedTouchIsDown)
				Release();
		}

		void OnDisable()
		{
			Release();
		}
	}
}
