/*
 * Marks its game object so Unity keeps it when a new scene loads.
 */
using UnityEngine;

public class DontDestroyOnLoadController : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
