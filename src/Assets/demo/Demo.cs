/*
 * Drives a demo scene. On start it gets the shared DemoAppManager, opens an analytics session and
 * shows a banner. Each frame it turns a mouse press and release on the same collider into an
 * action chosen by that collider's name. Pause, quit and destroy each append a timestamped line to
 * a text log in persistent storage, which some buttons read back into the on-screen text area or
 * truncate. Sharing takes two frames: the "share" click starts a screen capture and sets
 * shareEnable, and a later Update posts the manager's Screenshot bytes with the typed text.
 */
#define debug
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using VelveNo.Curious.Helper;
using VelveNo.Curious.Utils;

public class Demo : MonoBehaviour {
	DemoAppManager _appMgr;

	/// <summary>
	/// Collider hit when the left button went down; a release acts only if it hits this same
	/// collider.
	/// </summary>
	Collider mouseDownCollider;

	public TextMesh versionTextMesh;
	public TextMesh inputTextMesh;

	public Feedback _feedback;

	/// <summary>
	/// Text shown and edited in the OnGUI text area. It is also the message sent when sharing, and
	/// "hideBanner" and "logout" replace it with the log contents.
	/// </summary>
	private string userInput = "This is demo";
	// FB flag 
	public bool shareEnable = false;

	public string _dynTestFilename;

	public Transform textFieldTransform;

	public Transform screenCapture;

	// Use this for initialization
	void Start() {
		_appMgr = DemoAppManager.Instance;
		// Only the path is set here; the lifecycle handlers open it with FileMode.Append, which
		// creates the file on first use.
		_dynTestFilename = Application.persistentDataPath + "/test.xml";

		if(_appMgr.FlurryAgent != null)
		{
			_appMgr.FlurryAgent.StartSession();
			// Starts the timed event that OnApplicationPause and OnDestroy close with
			// EndTimedEvent.
			_appMgr.FlurryAgent.LogEvent("Start timer", true);
			
		}

		// GetComponent is called on the result of the tag search, so an object tagged "feedback"
		// must exist when Start runs.
		_feedback = GameObject.FindGameObjectWithTag("feedback").GetComponent<Feedback>();

		AdsControl.Instance.ShowBanner();

		// Resize for aspect ratio
		screenCapture.localScale = new Vector3(3f * Screen.width / Screen.height, 3 , 1);

		//Bundle information
		versionTextMesh.text = _appMgr.BundleID + " " + _appMgr.BundleVersion;
	}

	void OnGUI() {
		// Scale for the aspect ratio and create a editable text field for the sharing
		GUIStyle textFieldStyle = new GUIStyle(GUI.skin.label);
		textFieldStyle.fontSize = 20;
		textFieldStyle.normal.textColor = Color.black;
 
		// Maps the world bounds of textFieldTransform to a screen rectangle, so the editable area
		// follows that object at any resolution.
		Rect realTextFieldRect = CameraHelper.TransformBoundsToScreenRect(Camera.main, textFieldTransform);

		// GUI.TextArea returns the edited text, so assigning it back keeps userInput in step with
		// typing.
		userInput = GUI.TextArea(realTextFieldRect, userInput, textFieldStyle);
	}

	public void Exit()
	{
		AudioListener.pause = false;
	}

	/// <summary>
	/// Pausing appends "OnPause", shows "Pause" on the label and closes the analytics session;
	/// resuming reopens it.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus) {
			// write file 
			FileStream fs = File.Open (_dynTestFilename, FileMode.Append);
			StreamWriter sw = new StreamWriter (fs);
			sw.WriteLine (DateTime.Now.ToString () + " OnPause");
			sw.Flush ();
			sw.Close ();

			// for demo 
			_appMgr = DemoAppManager.Instance;
			inputTextMesh.text = "Pause";

			if(_appMgr.FlurryAgent != null)
			{
				_appMgr.FlurryAgent.LogEvent("Home", false);

				_appMgr.FlurryAgent.EndTimedEvent("Start timer");

				_appMgr.FlurryAgent.EndSession();
			}
		
		} else {

			_appMgr = DemoAppManager.Instance;
			// Reopens the session only if the manager recorded a pause; DemoAppManager sets
			// IsPasued in its own pause handler.
			if(_appMgr.IsPasued && _appMgr.FlurryAgent != null){

				_appMgr.FlurryAgent.StartSession();

				_appMgr.FlurryAgent.LogEvent("Resume", false);

				_appMgr.FlurryAgent.LogEvent("Start timer", true);
			}
		
		}

	}

	void OnApplicationQuit()
	{
		_appMgr = DemoAppManager.Instance;
		// write file 
		FileStream fs = File.Open (_dynTestFilename, FileMode.Append);
		StreamWriter sw = new StreamWriter (fs);
		sw.WriteLine (DateTime.Now.ToString () + " OnQuit");
		sw.Flush ();
		sw.Close ();
	}


	void OnDestroy ()
	{
		_appMgr = DemoAppManager.Instance;
		// write file 
		FileStream fs = File.Open (_dynTestFilename, FileMode.Append);
		StreamWriter sw = new StreamWriter (fs);
		sw.WriteLine (DateTime.Now.ToString () + " OnDestroy ");
		sw.Flush ();
		sw.Close ();

		if (_appMgr.FlurryAgent != null) {

			_appMgr.FlurryAgent.EndSession ();

			_appMgr.FlurryAgent.EndTimedEvent("Start timer");

		}
   
	}

	// Update is called once per frame
	void Update () {
		// While the feedback dialog is shown, all input handling and any pending share wait.
		if (_feedback.IsShown) {
			return;
		}

		// Any Facebook status ordered after Connect_Success in its enum also skips the frame, so a
		// pending share stays queued until the status drops back.
		if (_appMgr._facebook.FBStatus > FacebookConnectStatus.Connect_Success) {
			return;
		}

		// Runs one frame after the "share" click at the earliest, because that click is handled
		// further down in Update.
		if (shareEnable) {
			Texture2D tex1= new Texture2D (1, 1);
			tex1.LoadImage (_appMgr.Screenshot);
			screenCapture.renderer.material.mainTexture = tex1;
			_appMgr._facebook.Share (userInput, _appMgr.Screenshot);
			// Cleared so that each click posts the screenshot once.
			shareEnable = false;
		}

		if(Input.GetMouseButtonDown(0)) {
			RaycastHit hit;
			
			// Rays reach 15 world units; clicks on anything farther away are ignored.
			if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 15)) 
			{   	
				mouseDownCollider = hit.collider;
			}
		}
			
		if(Input.GetMouseButtonUp(0)) 
		{
			StreamReader sr = null;
			string fileContent;
			RaycastHit hit;
			if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 15)) 
			{   	
				Collider collider = hit.collider;

				// Check mouse down on the same collider
				if (mouseDownCollider != collider) {
					return;
				}
				// A fresh Collider never equals a hit collider, so every action needs its own
				// press on the target.
				mouseDownCollider = new Collider ();

				Debug.Log (collider.name);
				inputTextMesh.text = "input: " + collider.name;
				// Names that match no case, and the empty "resetFeedback" and "login" cases, only
				// update the label and log the analytics event below.
				switch (collider.name) {
				case "showInterstitial":
					AdsControl.Instance.ShowInterstitialAd ();
					break;
				case "showBanner":
					AdsControl.Instance.ShowBanner ();
					break;
				case "hideBanner":
					AdsControl.Instance.HideBanner ();
					if (!File.Exists (_dynTestFilename)) break;	// nothing paused or quit yet
					sr = new StreamReader (_dynTestFilename);
					fileContent = sr.ReadToEnd ();
					sr.Close ();
					// Shows the appended pause, quit and destroy lines in the text area.
					userInput = fileContent;
					break;
				case "feedback":
					if( !_feedback.IsShown ) {
						_feedback.ImportantEvent();
					}
					break;
			    case "resetFeedback":
					break;
				case "login":
					break;
				case "share":
					StartCoroutine(_appMgr.ScreenCapture());
					shareEnable = true;
					break;
				case "logout":
					_appMgr._facebook.Logout();
					if (!File.Exists (_dynTestFilename)) break;
					sr = new StreamReader(_dynTestFilename);
					fileContent = sr.ReadToEnd();
					sr.Close();
					userInput = fileContent;
					break;
				case "screen":
					userInput = String.Empty;
					// Opening with append set to false truncates the log to empty.
					StreamWriter sw = new StreamWriter (_dynTestFilename, false);
					sw.Flush ();
					sw.Close ();
					break;
				case "changeScene":
					Application.LoadLevel (1);
					break;
				}
					
				// Logged for every click that hits a collider, including names with no action.
				Dictionary<string, string> parameters = new Dictionary<string, string>();
				parameters.Add("time: ", DateTime.Now.ToString());
				parameters.Add("input: ", collider.name);

				if(_appMgr.FlurryAgent != null)
				{
					_appMgr.FlurryAgent.LogEvent("Nerdflurry 4.10", parameters, false);
				}
			}
		}	

		if (Input.GetKeyDown (KeyCode.Escape)) {

			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("time: ", DateTime.Now.ToString());
			parameters.Add("input: ", "Press return");

			if(_appMgr.FlurryAgent != null)
			{
				_appMgr.FlurryAgent.LogEvent("Nerdflurry 4.10", parameters, false);
			}

			// Escape logs its own event before quitting.
			Application.Quit();
		}
	}	
}
