using System.Collections;
using UnityEngine;

/// <summary>
/// Shares the board: captures the screen (the app manager's capture), then shares the capture and the
/// score through Facebook.
/// </summary>
public class RingShare : MonoBehaviour
{
	public IEnumerator ScreenCapture()
	{
		return RingAppManager.Instance.ScreenCapture();
	}

	public void ScreenShot()
	{
		RingAppManager appMgr = RingAppManager.Instance;
		string text = "Ring: my score is " + appMgr.SelectedUserProfile.Score;
		appMgr._facebook.Share(text, appMgr.Screenshot);
	}
}
