/*
 * Test helper that shows tapObject or swipeObject for one second after each FingerGestures tap or
 * swipe, listening only while enabled; Start hides both first.
 */
using UnityEngine;
using System.Collections;

public class TapSwipeTestController : MonoBehaviour
{
	public GameObject tapObject;
	public GameObject swipeObject;
	
	void Start()
	{
		this.tapObject.SetActive(false);
		this.swipeObject.SetActive(false);
	}
	
	void OnEnable()
	{
		FingerGestures.OnTap += DidTap;
		FingerGestures.OnSwipe += DidSwipe;
	}
	
	void OnDisable()
	{
		FingerGestures.OnTap -= DidTap;
		FingerGestures.OnSwipe -= DidSwipe;
	}
	
	void DidTap(Vector2 fingerPos)
	{
		// The coroutine is started by name, passing the GameObject as its single argument.
		this.StartCoroutine("turnOn", this.tapObject);
	}
	
	void DidSwipe(Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity)
	{
		this.StartCoroutine("turnOn", this.swipeObject);
	}
	
	IEnumerator turnOn(GameObject go)
	{
		go.SetActive(true);
		yield return new WaitForSeconds(1);
		go.SetActive(false);
	}
}
