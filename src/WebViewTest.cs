using UnityEngine;

public class WebViewTest : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Every GUI event is forwarded to KitchenSink.OnGUIBack.
	/// </summary>
	void OnGUI() {
		KitchenSink.OnGUIBack ();
	}

}
