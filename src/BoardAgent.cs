using System.Collections.Generic;

using UnityEngine;

/*--------------------------------------------------------------------------------------------
INTRODUCTION:

Everything we see in the game takes place in the game board. This singleton agent exposes the 
game board as a radial clock grid, with a fixed number of cells. 

Cell positioning is done based on Sine/Cosine.
----------------------------------------------------------------------------------------------*/
public class BoardAgent : MonoBehaviour {
	
	//--------------
	// Constants
	//--------------
	
	// settings
	
	public static int numCells = 32;
	/// <summary>
	/// numCells is read only when Awake builds the arrays. Changing it afterwards puts these arrays
	/// and the range checks out of step.
	/// </summary>
	public static float radius = 5.0f;
	
	//-----------------
	// Private References
	//-----------------
    private static BoardAgent mInstance;
    private Vector3[] cells;
    private float[] angles;
	public static float arcDistance;

	//----------------
	// Getters/Setters
	//----------------
	
	public static BoardAgent instance { get { return mInstance; } }

	//---------------
	// Init and Update methods
	//---------------
	
	// used to make sure only one instance of the class is created.
	void Awake()
	{
	  if (mInstance != null)
	  {
			Debug.LogError(string.Format("Only one instance of BoardAgent allowed! "+
                                         "Destroying:" + this.gameObject.name + ", "+
                                         "Other:" + mInstance.gameObject.name));
			GameObject.Destroy(this.gameObject);
			return;
	  }
		
	  mInstance = this;
		
      // board intialization
      cells = new Vector3[numCells];
      angles = new float[numCells];
		// This is the angle between neighbouring cells, about 0.196 rad for 32 cells. Cell 0 lies
		// on +x, and the indices run counter-clockwise.
		arcDistance = (2 * Mathf.PI) / numCells;
	  for (int i = 0; i < numCells; i++)
	  {
			float currentAngle = arcDistance * i;
			// Cells are stored at unit length and scaled by radius when they are read.
			cells[i] = new Vector3(Mathf.Cos(currentAngle), Mathf.Sin(currentAngle), 0);
			angles[i] = currentAngle;
	  }
	}
	
	//----
	// Accessor methods
	//----
	
	    
    public static Vector3 GetPositionAt(int index)
    {
        if (instance)
            return instance.internalGetPositionAt(index);
		
        return Vector3.zero;
    }

    private Vector3 internalGetPositionAt(int index)
    {
        // An out-of-range index gives the board centre, the same value returned when no agent
        // exists.
        if (index >= 0 && index < numCells)
            return this.cells[index] * radius;

        return Vector3.zero;
    }

    public static List<Vector3> GetPositionsBetween(int begin, int end, int density, bool inclusive = false)
	{
        if (instance)
            return instance.internalGetPositionsBetween(begin, end, density, inclusive);
		
        return new List<Vector3>();
    }

    private List<Vector3> internalGetPositionsBetween(int begin, int end, int density, bool inclusive)
	{
        List<Vector3> foundCells = new List<Vector3>();
		// Going backwards wraps past cell 0. For example, begin 30 and end 2 gives 2-30+32 = 4
		// cells. When begin equals end, no points are made.
		int numCellsToCreate = end - begin;
		if(end < begin)
			numCellsToCreate += numCells;
		// Each cell step is split into density sub-steps. For example, 4 cells at density 3 gives
		// 12 points, one every 0.065 rad.
		int realNumCells = numCellsToCreate * density;
		float realArcDistance = arcDistance / density;
		float beginAngle = angles[begin];
		for (int i = 0; i < realNumCells; i++)
		{
			float currentAngle = beginAngle + (realArcDistance * i);
			foundCells.Add(new Vector3(Mathf.Cos(currentAngle), Mathf.Sin(currentAngle), 0) * radius);
		}
		// The list never includes end itself unless inclusive adds the exact end cell.
		if(inclusive)
		{
			foundCells.Add(GetPositionAt(end));
		}
		
		return foundCells;
    }

}
