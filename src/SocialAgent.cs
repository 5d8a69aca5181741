using UnityEngine;
using System;
using U3DXT.iOS.Social;
using U3DXT.iOS.UserMedia;
using U3DXT.Core;

//iOS Social Agent
//Singleton Agent used to handle social interactions for the game.

//This agent is used to interface with the iOS 6 social frameworks to allow for easy sharing with other 
//social media sites.  This also allows asking for an image from the iOS image source picker so that we
//can change the screenshot sent with the message to be something else than just the current screenshot.
//The main function of this agent is to call AttachCallback and ShowActivitySheet.  ShowActivitySheet will
//display a simple activity dialog that will show iOS 5 sharing options by default and the social sharing 
//options on iOS 6.  The selected action can then be called.

//We call AttachCallback every time we want the user to be able to share, because our screenshot grabbing
//method will automatically detach the callback after capturing the image.  We do this because we don't want
//the image grabbing method to be called every frame--you know, performance and that stuff.
public class SocialAgent : MonoBehaviour
{
	/// <summary>
	/// Both services are created in Start, and only on a device.
	/// </summary>
	private Twitter _twitter;
	private Facebook _facebook;
	
	/// <summary>
	/// True once a frame has been captured since the last AttachCallBack. It decides which Share
	/// call is made.
	/// </summary>
	private bool hasScreenShot = false;
	
	string facebookAppID = "YOUR_FACEBOOK_APP_ID";
	
	string downloadURL = "http://download.example/app";
	
	private string _log = "Debug log:";
	private Vector2 _scrollPosition = Vector2.zero;
	
	//-----------------------------
	//Internal Member Variables
	//-----------------------------
	
	
	private static SocialAgent mInstance = null;
	
	
	//-----------------------------
	//Properties
	//-----------------------------
	
	public static SocialAgent instance
	{
		get{ return mInstance; }
	}
	
	
	//-----------------------------
	//Overrides
	//-----------------------------
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// A second SocialAgent destroys itself, so events are only hooked once.
		if (mInstance != null)
		{
			Debug.LogError(string.Format("Only one instance of SocialAgent allowed! Destroying:" + gameObject.name + ", Other:" + mInstance.gameObject.name));
			Destroy(gameObject);
			return;
		}
		
		mInstance = this;
	}
	
	/// <summary>
	/// Start this instance.
	/// Connects events and grabs the initial twitter account
	/// </summary>
	void Start()
	{
		// subscribe to share events
		if (CoreXT.IsDevice)
		{
			// Events are only hooked on a device. OnDestroy unhooks them once the services exist,
			// so the two stay matched.
			SocialXT.ShareCompleted += OnShareCompleted;
			SocialXT.MailCompleted += OnMailCompleted;
			SocialXT.SMSCompleted += OnSMSCompleted;
			SocialXT.PostCompleted += OnPostCompleted;
			
			CreateDirectServices();
			
			PhotosLibrary.ExportCompleted += OnExported;
			PhotosLibrary.ExportFailed += OnExportFailed;
		}
	}
	
	
	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy()
	{
		// The services exist only once Start has run on a device; a second agent that destroyed
		// itself in Awake hooked nothing.
		if (CoreXT.IsDevice && _twitter != null)
		{
			SocialXT.ShareCompleted -= OnShareCompleted;
			SocialXT.MailCompleted -= OnMailCompleted;
			SocialXT.SMSCompleted -= OnSMSCompleted;
			SocialXT.PostCompleted -= OnPostCompleted;
			
			_twitter.InitializationCompleted -= OnDirectServiceInit;
			_twitter.InitializationFailed -= OnDirectServiceInitFailed;
			
			_facebook.InitializationCompleted -= OnDirectServiceInit;
			_facebook.InitializationFailed -= OnDirectServiceInitFailed;
			
			PhotosLibrary.ExportCompleted -= OnExported;
			PhotosLibrary.ExportFailed -= OnExportFailed;
		}
	}
	
	/// <summary>
	/// <para>Creates the twitter and facebook agents.</para>
	/// <para>Attaches callbacks for the init events and getting the twitter account.</para>
	/// </summary>
	private void CreateDirectServices()
	{
		_twitter = new Twitter();
		_twitter.InitializationCompleted += OnDirectServiceInit;
		_twitter.InitializationFailed += OnDirectServiceInitFailed;
		
		//setup facebook
		_facebook = new Facebook();
		_facebook.InitializationCompleted += OnDirectServiceInit;
		_facebook.InitializationFailed += OnDirectServiceInitFailed;	
	}
	
	/// <summary>
	/// <para>Callback for when the facebook or twitter agents init.</para>
	/// <para>Logs to the internal log.</para>
	/// </summary>
	/// <param name='sender'>Sender.</param>
	/// <param name='e'>E.</param>
	private void OnDirectServiceInit(object sender, EventArgs e)
    {
        // Twitter and Facebook share this handler, so the sender tells which one finished.
        var service = sender as DirectRequestService;
        Log("Direct service init'd:\n\tType: " + service.accountType.accountTypeDescription + "\n\tUsername: " + service.account.username);
        
        // Logs only whether a credential exists, never its value.
        if (service.account.credential != null)
		{
            Log("\tOAuth token: present");
		}
    }
	
	/// <summary>
	/// <para>Callback for when the facebook or twitter agents fail to init.</para>
	/// <para>Logs to the internal log.</para>
	/// </summary>
	/// <param name='sender'>Sender.</param>
	/// <param name='e'>E.</param>
	private void OnDirectServiceInitFailed(object sender, U3DXTErrorEventArgs e)
    {
        var service = sender as DirectRequestService;
        Log("Direct service init failed: \n\tType: " + service.accountType.accountTypeDescription + "\n\tError: " + e.description);
    }
	
	/// <summary>
	/// Raises the share completed event.
	/// </summary>
	/// <param name='sender'>Sender.</param>
	/// <param name='e'>E.</param>
	private void OnShareCompleted(object sender, ShareCompletedEventArgs e)
	{
		Log("Share to " + e.activityType + " completed: " + e.completed);
	}
	
	/// <summary>
	/// Raises the mail completed event.
	/// </summary>
	/// <param name='sender'>Sender.</param>
	/// <param name='e'>E.</param>
	private void OnMailCompleted(object sender, MailCompletedEventArgs e)
	{
		Log("Mail result: " + e.result + " error: " + e.error);
	}
	
	/// <summary>
	/// Raises the SMS completed event.
	/// </summary>
	/// <param name='sender'>Sender.</param>
	/// <param name='e'>E.</param>
	private void OnSMSCompleted(object sender, SMSCompletedEventArgs e)
	{
		Log("SMS result: " + e.result);
	}
	
	/// <summary>
	/// Raises the post completed event.
	/// </summary>
	/// <param name='sender'>Sender.</param>
	/// <param name='e'>E.</param>
	private void OnPostCompleted(object sender, PostCompletedEventArgs e)
	{
		Log("Post completed: " + e.completed);
	}
	
	/// <summary>
	/// Raises the exported event for the image picker library
	/// </summary>
	/// <param name='sender'>Sender.</param>
	/// <param name='e'>E.</param>
	private void OnExported(object sender, PhotosLibraryExportedEventArgs e)
    {
        Log("exported to: " + e.assetURL);
    }
	
	/// <summary>
	/// Raises the export failed event for the image picker library
	/// </summary>
	/// <param name='sender'>Sender.</param>
	/// <param name='e'>E.</param>
    private void OnExportFailed(object sender, U3DXTErrorEventArgs e)
    {
        Log("export failed: " + e.description);
    }
	
	/// <summary>
	/// Attachs the call back to the post render event.
	/// </summary>
	public static void AttachCallBack()
	{
		if (instance)
		{
			instance.internalAttachCallback();
		}
	}
	
	/// <summary>
	/// Internal implementation of AttachCallBack
	/// Attachs the call back to the agent.
	/// </summary>
	private void internalAttachCallback()
	{
		// Cleared first, so an image from an earlier share is not used before the new capture
		// finishes.
		hasScreenShot = false;
		
		// Without a ScreenshotAgent no handler is added and hasScreenShot stays false, so the
		// share goes out without an image.
		if (ScreenshotAgent.instance != null)
		{
			ScreenshotAgent.instance.OnPostRenderFinish += OnScreenshotFinish;
		}
	}
	
	/// <summary>
	/// Shows the activity sheet.
	/// Shows the activity sheet with the preset twitter post.
	/// </summary>
	public static void ShowActivitySheet()
	{
		if (instance)
		{
			instance.internalShowActivitySheet();
		}
	}
	
	
	/// <summary>
	/// Internal implementation of ShowActivitySheet.
	/// Shows the activity sheet if a screenshot is present with a post to twitter, if not
	/// it shows the activity sheet without any image.
	/// </summary>
	private void internalShowActivitySheet()
	{	
		// If the capture has not finished, the share goes out at once without an image rather than
		// waiting.
		if (hasScreenShot)
		{
			// Both branches pass the same activity-type list, so change them together.
			SocialXT.Share
			(
				new object[] 
				{ 
					"Try and stop me!",
					"#circlestop", 
					downloadURL, 
					ScreenshotAgent.GetScreenshot(),
				},
				new string[] {"com.apple.UIKit.activity.AssignToContact", "com.apple.UIKit.activity.CopyToPasteboard", "com.apple.UIKit.activity.Print", "com.apple.UIKit.activity.PostToWeibo"}
			);
		}
		else
		{
			SocialXT.Share
			(
				new object[] 
				{ 
					"Try and stop me!",					
					"#circlestop", 
					downloadURL
				},
				new string[] {"com.apple.UIKit.activity.AssignToContact", "com.apple.UIKit.activity.CopyToPasteboard", "com.apple.UIKit.activity.Print", "com.apple.UIKit.activity.PostToWeibo"}
			);
		}
	}
	
	private void OnScreenshotFinish()
	{
		// The handler unhooks itself, so it runs once per AttachCallBack rather than on every
		// rendered frame.
		ScreenshotAgent.instance.OnPostRenderFinish -= OnScreenshotFinish;
		hasScreenShot = true;
	}
	
	/// <summary>
	/// Log the specified string to the internal debug log (_log).
	/// </summary>
	/// <param name="str">String.</param>
	private void Log(string str)
    {
        _log += "\n" + str;
        // A GUI scroll view clamps an infinite y to its end, so a view using this position shows
        // the newest line.
        _scrollPosition.y = Mathf.Infinity;
    }
}
