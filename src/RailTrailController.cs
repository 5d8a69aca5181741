/*
 * Once on start, draws a line along the board from cell 0 to cell 8 with a LineRenderer of fixed
 * width. Without a LineRenderer the component disables itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class RailTrailController : MonoBehaviour 
{
	private LineRenderer lineRenderer;
	
	private float width = 0.575f;
	
	// Use this for initialization
	private void Start () 
	{
		lineRenderer = GetComponent<LineRenderer>();
		
		if (lineRenderer == null)
		{
			enabled = false;
			
			return;
		}
		
		int startIndex = 0;
		int length = 8;
		int numPoints = 5;
		int endIndex = startIndex + length;
		
		List<Vector3> points = BoardAgent.GetPositionsBetween(startIndex, endIndex, numPoints, true);
		int counter = points.Count;
		
		lineRenderer.SetWidth(width, width);
		// The vertex count comes from the returned list rather than numPoints, so the line matches
		// however many points BoardAgent returns.
		lineRenderer.SetVertexCount(counter);
		
		for (int i = 0; i < counter; ++i)
		{
			// Each point is shifted 2 units along the forward axis.
			lineRenderer.SetPosition(i, points[i] + Vector3.forward * 2f);
		}
	}
}
