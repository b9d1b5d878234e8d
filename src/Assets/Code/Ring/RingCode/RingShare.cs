using System.Collections;
using UnityEngine;

/// <summary>
/// Shares the board: captures the screen, then shares the capture and the score through Facebook.
/// </summary>
public class RingShare : MonoBehaviour
{
	private byte[] _screenshot;

	public IEnumerator ScreenCapture()
	{
		yield return new WaitForEndOfFrame();
		Texture2D tex = new Texture2D(Screen.width, Screen.height);
		tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		tex.Apply();
		_screenshot = tex.EncodeToPNG();
		Debug.Log("RingShare.ScreenCapture(): " + _screenshot.Length + " bytes");
	}

	public void ScreenShot()
	{
		RingAppManager appMgr = RingAppManager.Instance;
		string text = "Ring: my score is " + appMgr.SelectedUserProfile.Score;
		appMgr._facebook.Share(text, _screenshot);
	}
}
