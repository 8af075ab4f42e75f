// Stand-in for the TouchScript asset's gestures, as the scripts in src/ use them. There is no touch
// screen here: the host program feeds one touch at a time through BeginTouch, MoveTouch and
// EndTouch, in screen pixels. Written from the scripts' calls.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
	public class Gesture : MonoBehaviour
	{
		public enum GestureState
		{
			Idle,
			Possible,
			Began,
			Changed,
			Ended,
			Cancelled,
			Failed
		}

		public GestureState State { get; protected set; }

		/// <summary>
		/// The rest of the current touch is ignored.
		/// </summary>
		public void Cancel()
		{
			State = GestureState.Cancelled;
		}
	}
}

namespace TouchScript.Gestures.TransformGestures
{
	public class TransformGesture : Gesture
	{
		public event EventHandler<EventArgs> TransformStarted;
		public event EventHandler<EventArgs> Transformed;

		public Vector2 ScreenPosition { get; private set; }
		public Vector2 PreviousScreenPosition { get; private set; }
		public float DeltaScale { get; private set; }

		public Vector2 NormalizedScreenPosition
		{
			get { return new Vector2(ScreenPosition.x / Screen.width, ScreenPosition.y / Screen.height); }
		}

		public void BeginTouch(Vector2 position)
		{
			ScreenPosition = position;
			PreviousScreenPosition = position;
			DeltaScale = 1f;
			State = GestureState.Began;
			if (TransformStarted != null)
			{
				TransformStarted(this, EventArgs.Empty);
			}
		}

		public void MoveTouch(Vector2 position, float deltaScale)
		{
			if (State == GestureState.Cancelled)
			{
				return;
			}
			PreviousScreenPosition = ScreenPosition;
			ScreenPosition = position;
			DeltaScale = deltaScale;
			State = GestureState.Changed;
			if (Transformed != null)
			{
				Transformed(this, EventArgs.Empty);
			}
		}

		public void EndTouch()
		{
			if (State != GestureState.Cancelled)
			{
				State = GestureState.Ended;
			}
		}
	}
}
