/*
 * Moves a chain of segment objects one board cell at a time, at a speed set from outside, over
 * numCells cells that wrap around. The direction follows GameAgent.isCounterClockwise. On enable
 * the segment count starts at the minimum. It grows by one after maxSegmentCounter calls to
 * IncrementNumSegments. Every count change destroys and rebuilds all segments at the current cell,
 * with scale and color tapering from head to tail.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroController : MonoBehaviour 
{
	private int baseMaxNumSegments = 11;
	private int baseMinNumSegments = 6;
	
	private int currentMaxNumSegments;
	private int currentMinNumSegments;
	
	private int maxSegmentCounter = 4;
	
	private int currentNumSegments;
	private int incrementSegmentCounter;
	
	private List<GameObject> segments;
	
	private bool isPaused;
	
	private float maxScale = 0.5f;
	private float minScale = 0.125f;
	private float maxColor = 0.9f;
	
	private int currentIndex;
	private int numCells;
	
	private float speed;
	private float currentDistance;
	
	private float arcDistance;
	private float radius;

	public GameObject segmentPrefab;
	
	private void Awake()
	{
		arcDistance = BoardAgent.arcDistance;
		numCells = BoardAgent.numCells;
		radius = BoardAgent.radius;
		
		segments = new List<GameObject>();
		
		GameAgent.RegisterHeroController(this);
	}
	
	// Use this for initialization
	private void OnEnable () 
	{
		currentIndex = 0;

		incrementSegmentCounter = 0;
		
		currentMaxNumSegments = baseMaxNumSegments;
		currentMinNumSegments = baseMinNumSegments;
			
		ChangeNumSegments(currentMinNumSegments);
		
		isPaused = false;
	}
	
	private void OnDisable()
	{
		// Disabling destroys the segments; OnEnable builds them again at the base minimum count.
		DeleteSegments();
	}
	
	// Update is called once per frame
	private void Update () 
	{
		if (isPaused)
			return;

		// Example: speed 4, radius 2 and a 0.5 s frame add 1. With arcDistance 0.4, the loop steps
		// two cells and carries 0.2 over.
		currentDistance += speed * Time.deltaTime / radius;
		
		while (currentDistance >= arcDistance)
		{
			if (GameAgent.isCounterClockwise)
			{
				currentIndex = (currentIndex + 1) % numCells;
			}
			else
			{
				// Adding numCells - 1 steps back one cell without a negative remainder. With 12
				// cells, index 0 goes to 11.
				currentIndex = (currentIndex + (numCells - 1)) % numCells;
			}
			
			segments[0].transform.position = BoardAgent.GetPositionAt(currentIndex);

			// The loop runs after the head has moved, so segment 1 takes the head's new position.
			// Each later segment takes the old position of the one ahead of it.
			for (int i = currentNumSegments - 1; i > 0; --i)
			{
				segments[i].transform.position = segments[i - 1].transform.position;
			}

			currentDistance -= arcDistance;
			
			// This is called once per cell stepped, so one long frame can report several moves.
			GameAgent.HeroControllerMoved();
		}
	}
	
	private void DeleteSegments()
	{
		foreach (GameObject segment in segments)
		{
			Destroy(segment);
		}
		
		segments.Clear();
		
		currentNumSegments = 0;
	}
	
	private void ChangeNumSegments(int newNumSegments)
	{
		// The increment counter resets on every call, even when the request below is rejected.
		incrementSegmentCounter = 0;
		
		if (currentNumSegments == newNumSegments || newNumSegments < currentMinNumSegments || newNumSegments > currentMaxNumSegments)
			return;
		
		DeleteSegments();
		
		currentNumSegments = newNumSegments;
		
		if (segmentPrefab != null)
		{
			for (int i = 0; i < currentNumSegments; ++i)
			{
				// Every new segment starts at the current cell and spreads out only as Update
				// moves the chain.
				GameObject segmentObject = Instantiate(segmentPrefab, BoardAgent.GetPositionAt(currentIndex), GameAgent.rotation) as GameObject;
				segmentObject.transform.parent = transform;
				segmentObject.name = "Segment" + i;
				
				segments.Add(segmentObject);
				
				// Example: with 6 segments, segment 3 has indexPercent 0.5, so its scale is 0.375
				// * 0.5 + 0.125 = 0.3125 and its alpha is 1 - 0.9 * 0.5 = 0.55.
				float indexPercent = (float)i / currentNumSegments;
				
				float scale = (maxScale - minScale) * (1f - indexPercent) + minScale;
				segments[i].transform.localScale = new Vector3(scale, scale, 1f);
	
				UISprite sprite = segments[i].GetComponentInChildren<UISprite>();
				sprite.color = Color.Lerp(ColorAgent.GetCurrentColorPack().negBackgroundColor, ColorAgent.GetCurrentColorPack().posBackgroundColor * maxColor, indexPercent);
				sprite.alpha = 1f - maxColor * indexPercent;
			}
		}
	}
	
	public int getCurrentIndex()
	{
		return currentIndex;
	}
	
	public void setSpeed(float newSpeed)
	{
		speed = newSpeed;
	}

	public void Pause()
	{
		for (int i = 0; i < currentNumSegments; ++i)
		{
			if (segments[i] != null)
			{
				segments[i].SetActive(false);
			}
		}
		
		isPaused = true;
	}
	
	public void Unpause()
	{
		for (int i = 0; i < currentNumSegments; ++i)
		{
			segments[i].SetActive(true);
		}
		
		isPaused = false;
	}
	
	public void LowerNumSegments()
	{
		// Example: count 8 with min 6 raises the bounds to 8 and 13, and the count stays 8. Count
		// 7 with min 6 leaves the bounds and resets the count to 6.
		if (currentNumSegments > currentMinNumSegments + 1)
		{
			currentMinNumSegments += 2;
			currentMaxNumSegments += 2;
		}
		
		ChangeNumSegments(currentMinNumSegments);
	}
	
	public void IncrementNumSegments()
	{
		++incrementSegmentCounter;
		
		// Example: with maxSegmentCounter 4, the fourth call asks for one more segment. That call
		// resets the counter even at the maximum.
		if (incrementSegmentCounter == maxSegmentCounter)
		{
			ChangeNumSegments(currentNumSegments + 1);
		}
	}
}
