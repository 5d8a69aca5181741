using UnityEngine;

public class GPGSManager : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		PlayGameServices.enableDebugLog(true);
		PlayGameServices.authenticate();
	}
}
