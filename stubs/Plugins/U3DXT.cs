// Stand-in for the U3DXT iOS kit (a device's social and photo services, not rebuilt): the
// types SocialAgent uses. Share prints each item and reports the share as completed.
using System;
using UnityEngine;

// The kit raises these events on a device; the stand-in raises only ShareCompleted.
#pragma warning disable CS0067

namespace U3DXT.Core
{
	public static class CoreXT
	{
		public static bool IsDevice { get { return Application.platform == RuntimePlatform.IPhonePlayer; } }
	}

	public class U3DXTErrorEventArgs : EventArgs
	{
		public string description = string.Empty;
	}
}

namespace U3DXT.iOS.Social
{
	using U3DXT.Core;

	public class ShareCompletedEventArgs : EventArgs
	{
		public string activityType = string.Empty;
		public bool completed;
	}

	public class MailCompletedEventArgs : EventArgs
	{
		public string result = string.Empty;
		public string error = string.Empty;
	}

	public class SMSCompletedEventArgs : EventArgs
	{
		public string result = string.Empty;
	}

	public class PostCompletedEventArgs : EventArgs
	{
		public bool completed;
	}

	public static class SocialXT
	{
		public static event EventHandler<ShareCompletedEventArgs> ShareCompleted;
		public static event EventHandler<MailCompletedEventArgs> MailCompleted;
		public static event EventHandler<SMSCompletedEventArgs> SMSCompleted;
		public static event EventHandler<PostCompletedEventArgs> PostCompleted;

		/// <summary>
		/// This stub ignores excludedActivityTypes and raises ShareCompleted before Share returns,
		/// with a null sender and completed always true; on a device the share sheet opens and the
		/// event comes only after the user finishes or dismisses it.
		/// </summary>
		public static void Share(object[] items, string[] excludedActivityTypes)
		{
			foreach (object item in items)
				Engine.Print("share: " + (item is Texture2D tex ? "image " + tex.width + "x" + tex.height : item));
			if (ShareCompleted != null)
				ShareCompleted(null, new ShareCompletedEventArgs { activityType = "share sheet", completed = true });
		}
	}

	public class ACAccountType
	{
		public string accountTypeDescription = string.Empty;
	}

	public class ACAccount
	{
		public string username = string.Empty;
		public object credential;
	}

	public class DirectRequestService
	{
		public ACAccountType accountType = new ACAccountType();
		public ACAccount account = new ACAccount();
		public event EventHandler<EventArgs> InitializationCompleted;
		public event EventHandler<U3DXTErrorEventArgs> InitializationFailed;
	}

	public class Twitter : DirectRequestService
	{
		public Twitter()
		{
			accountType.accountTypeDescription = "Twitter";
		}
	}

	public class Facebook : DirectRequestService
	{
		public Facebook()
		{
			accountType.accountTypeDescription = "Facebook";
		}
	}
}

namespace U3DXT.iOS.UserMedia
{
	using U3DXT.Core;

	public class PhotosLibraryExportedEventArgs : EventArgs
	{
		public string assetURL = string.Empty;
	}

	public static class PhotosLibrary
	{
		public static event EventHandler<PhotosLibraryExportedEventArgs> ExportCompleted;
		public static event EventHandler<U3DXTErrorEventArgs> ExportFailed;
	}
}

/// <summary>The kit's sample scene script: a back button that returns to the sample menu.</summary>
public class KitchenSink : MonoBehaviour
{
	public static void OnGUIBack()
	{
		if (GUI.Button(new Rect(10, 10, 100, 50), "Back"))
			Application.LoadLevel(0);
	}
}
