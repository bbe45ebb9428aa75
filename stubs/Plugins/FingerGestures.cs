// Stand-in for the FingerGestures input plug-in, drag gestures only. A DragRecognizer reads the
// pointer (Input's mouse, which is also the first touch): once a press has moved a few pixels it
// sends "OnDrag" with a DragGesture to its own object, phase Started, then Updated every frame
// while held, then Ended on release (or when the recognizer is disabled mid-drag).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class FingerGestures
{
	public class Finger
	{
		public Vector2 Position;
		public Vector2 PreviousPosition;
	}
}

public enum ContinuousGesturePhase
{
	None,
	Started,
	Updated,
	Ended
}

public class DragGesture
{
	public ContinuousGesturePhase Phase;
	public List<FingerGestures.Finger> Fingers = new List<FingerGestures.Finger>();
	public Vector2 DeltaMove;
}

public class DragRecognizer : MonoBehaviour
{
	const float MoveTolerance = 5.0f;

	bool pressed;
	Vector2 pressPosition;
	FingerGestures.Finger finger;
	DragGesture gesture;

	void Update()
	{
		bool down = Input.GetMouseButton(0);
		Vector2 position = Input.mousePosition;
		if (!pressed)
		{
			if (down)
			{
				pressed = true;
				pressPosition = position;
				finger = new FingerGestures.Finger { Position = position, PreviousPosition = position };
			}
			return;
		}
		finger.PreviousPosition = finger.Position;
		finger.Position = position;
		if (!down)
		{
			pressed = false;
			End();
			return;
		}
		if (gesture == null)
		{
			if ((position - pressPosition).magnitude < MoveTolerance)
				return;
			gesture = new DragGesture();
			gesture.Fingers.Add(finger);
			gesture.Phase = ContinuousGesturePhase.Started;
			gesture.DeltaMove = position - pressPosition;
		}
		else
		{
			gesture.Phase = ContinuousGesturePhase.Updated;
			gesture.DeltaMove = finger.Position - finger.PreviousPosition;
		}
		SendMessage("OnDrag", gesture, SendMessageOptions.DontRequireReceiver);
	}

	void OnDisable()
	{
		pressed = false;
		End();
	}

	void End()
	{
		if (gesture == null)
			return;
		gesture.Phase = ContinuousGesturePhase.Ended;
		gesture.DeltaMove = Vector2.zero;
		DragGesture ended = gesture;
		gesture = null;
		SendMessage("OnDrag", ended, SendMessageOptions.DontRequireReceiver);
	}
}
