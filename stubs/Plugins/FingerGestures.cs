// Stand-in for the FingerGestures kit (not the kit itself): reads Input.touches each Update and
// raises the static gesture events that the game subscribes to.
using System.Collections.Generic;
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
	public enum SwipeDirection
	{
		Right,
		Left,
		Up,
		Down,
	}

	public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);
	public delegate void TapEventHandler(Vector2 fingerPos);
	public delegate void SwipeEventHandler(Vector2 startPos, SwipeDirection direction, float velocity);

	public static event FingerDownEventHandler OnFingerDown;
	public static event FingerUpEventHandler OnFingerUp;
	public static event TapEventHandler OnTap;
	public static event SwipeEventHandler OnSwipe;

	/// <summary>A tap moves at most this many pixels and lasts at most tapMaxDuration.</summary>
	public float tapMaxDistance = 20f;
	public float tapMaxDuration = 0.5f;
	/// <summary>A swipe moves at least this many pixels within swipeMaxDuration.</summary>
	public float swipeMinDistance = 50f;
	public float swipeMaxDuration = 0.5f;

	/// <summary>Where and when each finger that is down went down.</summary>
	private readonly Dictionary<int, (Vector2 position, float time)> starts = new Dictionary<int, (Vector2 position, float time)>();

	internal static void ClearHandlers()
	{
		OnFingerDown = null;
		OnFingerUp = null;
		OnTap = null;
		OnSwipe = null;
	}

	void Update()
	{
		foreach (Touch touch in Input.touches)
		{
			int id = touch.fingerId;
			if (touch.phase == TouchPhase.Began)
			{
				starts[id] = (touch.position, Time.time);
				if (OnFingerDown != null)
					OnFingerDown(id, touch.position);
			}
			else if ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && starts.Remove(id, out (Vector2 position, float time) down))
			{
				Vector2 start = down.position;
				float held = Time.time - down.time;
				if (OnFingerUp != null)
					OnFingerUp(id, touch.position, held);
				Vector2 move = touch.position - start;
				if (move.magnitude <= tapMaxDistance && held <= tapMaxDuration)
				{
					if (OnTap != null)
						OnTap(touch.position);
				}
				else if (move.magnitude >= swipeMinDistance && held <= swipeMaxDuration && OnSwipe != null)
				{
					SwipeDirection direction;
					if (System.Math.Abs(move.x) >= System.Math.Abs(move.y))
						direction = move.x > 0 ? SwipeDirection.Right : SwipeDirection.Left;
					else
						direction = move.y > 0 ? SwipeDirection.Up : SwipeDirection.Down;
					OnSwipe(start, direction, move.magnitude / Mathf.Clamp(held, Time.deltaTime, held));
				}
			}
		}
	}
}
