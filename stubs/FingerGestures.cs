// Stand-in for the FingerGestures input toolkit, outside code that can't be had here: the engine's mouse is the
// one finger; only the members that the game's scripts and the example call.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
	public interface IFingerList
	{
		int Count { get; }
		Vector2 GetAveragePosition();
	}

	// one finger at most, so its position is the average
	class Fingers : List<Vector2>, IFingerList
	{
		public Vector2 GetAveragePosition() => this[0];
	}

	public static event Action<int, Vector2> OnFingerDown, OnFingerDragEnd;
	public static event Action<int, Vector2, float> OnFingerUp;
	public static event Action<int, Vector2, Vector2> OnFingerDragBegin, OnFingerDragMove;
	static Fingers fingers = new();
	public static IFingerList Touches => fingers;
	const float DragTolerance = 5;
	Vector2 start, last;
	float downTime;
	bool dragging;

	void Update()
	{
		Vector2 p = Input.mousePosition;
		if (Input.mouseDown && fingers.Count == 0)
		{
			fingers.Add(p);
			start = last = p;
			downTime = Time.time;
			dragging = false;
			OnFingerDown?.Invoke(0, p);
		}
		else if (Input.mouseDown)
		{
			fingers[0] = p;
			if (!dragging && (p - start).sqrMagnitude > DragTolerance * DragTolerance)
			{
				dragging = true;
				OnFingerDragBegin?.Invoke(0, p, start);
			}
			if (dragging && (p - last).sqrMagnitude > 0) OnFingerDragMove?.Invoke(0, p, p - last);
			last = p;
		}
		else if (fingers.Count > 0)
		{
			fingers.Clear();
			if (dragging) OnFingerDragEnd?.Invoke(0, p);
			OnFingerUp?.Invoke(0, p, Time.time - downTime);
		}
	}

	void OnDisable() => fingers.Clear();
}

public abstract class GestureRecognizer : MonoBehaviour
{
	public enum GestureState { Ready, InProgress, Failed, Recognized }
	public int RequiredFingerCount = 1;
	float startTime;
	bool active, spent;
	public float ElapsedTime => Time.time - startTime;

	protected abstract void OnBegin(FingerGestures.IFingerList touches);
	protected abstract GestureState OnActive(FingerGestures.IFingerList touches);

	// begins when the required fingers touch, then is active each frame until it is recognised or fails
	protected void Update()
	{
		var touches = FingerGestures.Touches;
		if (active) active = OnActive(touches) == GestureState.InProgress;
		else if (touches.Count == 0) spent = false;
		else if (!spent && touches.Count == RequiredFingerCount)
		{
			spent = active = true;
			startTime = Time.time;
			OnBegin(touches);
		}
	}
}

public abstract class AveragedGestureRecognizer : GestureRecognizer
{
	public Vector2 Position, StartPosition;
}

public delegate void EventDelegate<T>(T gesture) where T : GestureRecognizer;
