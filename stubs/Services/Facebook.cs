// Stand-in for the Facebook sign-in and share service (an outside service that cannot be had here):
// it answers as a signed-out, offline service would and logs what it was asked.
using UnityEngine;

namespace VelveNo.Curious.Libs
{
	public class Facebook
	{
		/// <summary>Signed out (0); FacebookConnectStatus.Connect_Success would be 3.</summary>
		public int FBStatus;
		/// <summary>The last share asked for (not sent: the service is signed out).</summary>
		public string LastShareText;

		public void Share(string text, byte[] picture)
		{
			LastShareText = text;
			Debug.Log("Facebook (stand-in): share refused, signed out: \"" + text + "\" (" + (picture == null ? 0 : picture.Length) + " bytes)");
		}

		public void Logout()
		{
			FBStatus = 0;
			Debug.Log("Facebook (stand-in): logout");
		}
	}
}

/// <summary>The service's connection states compared with Facebook.FBStatus.</summary>
public static class FacebookConnectStatus
{
	public const int Connect_Success = 3;
}

/// <summary>The service's calls, as recorded in a response.</summary>
public enum FacebookFunction
{
	None,
	Login,
	Share,
	Logout
}
