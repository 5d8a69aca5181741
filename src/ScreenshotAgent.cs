using UnityEngine;

/*--------------------------------------------------------------------------------------------
README:
This agent sits on a camera and captures the screen for sharing. TakeScreenshot asks for a
capture; it is taken in the camera's next OnPostRender, then OnPostRenderFinish is raised.
----------------------------------------------------------------------------------------------*/

public class ScreenshotAgent : MonoBehaviour
{
	public delegate void PostRenderFinishEventHandler();
	public event PostRenderFinishEventHandler OnPostRenderFinish;

	private Texture2D screenshot;
	private bool isCaptureRequested;

	private static ScreenshotAgent mInstance = null;
	public static ScreenshotAgent instance { get { return mInstance; } }

	// used to make sure only one instance of the class is created.
	void Awake()
	{
		// A second agent destroys its whole game object, not just this component, and the first
		// agent stays the instance.
		if (mInstance != null)
		{
			Debug.LogError(string.Format("Only one instance of ScreenshotAgent allowed! Destroying:" + gameObject.name + ", Other:" + mInstance.gameObject.name));
			Destroy(gameObject);
			return;
		}

		mInstance = this;
	}

	public static void TakeScreenshot()
	{
		// Without an agent the request is dropped and GetScreenshot keeps returning null.
		if (instance)
			instance.isCaptureRequested = true;
	}

	public static Texture2D GetScreenshot()
	{
		if (instance)
			return instance.screenshot;

		return null;
	}

	void OnPostRender()
	{
		// One request gives exactly one capture. The flag is cleared before reading, so a handler
		// asking again waits for the next render.
		if (!isCaptureRequested)
			return;

		isCaptureRequested = false;

		// The whole screen, read after the camera has drawn it.
		screenshot = new Texture2D(Screen.width, Screen.height);
		screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		screenshot.Apply();

		if (OnPostRenderFinish != null)
			OnPostRenderFinish();
	}
}
