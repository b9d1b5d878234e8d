using System;
using System.Collections;
using UnityEngine;
using VelveNo.Curious.Libs;
using VelveNo.Curious.Ring;

namespace VelveNo.Curious.Service
{
	/// <summary>
	/// Base of the app managers: the services every scene shares (analytics, Facebook, the report
	/// server's address, the auto upload) and the app's identity.
	/// </summary>
	public class AppManagerBase : MonoBehaviour
	{
		/// <summary>The report server; the setting RING_SERVER_ADDRESS overrides the scene's value.</summary>
		public string _serverAddress;
		public Facebook _facebook;
		/// <summary>The scene object holding the shared resources.</summary>
		public Transform _resourceMgr;

		/// <summary>
		/// Set by Init. It stays null until a subclass's Init runs, and the last one to run wins.
		/// </summary>
		private static AppManagerBase _current;
		private GameService _gameService;
		private FlurryAgent _flurryAgent;
		private bool _isPaused;
		private byte[] _screenshot;

		internal static AppManagerBase Current
		{
			get { return _current; }
		}

		protected virtual void Init()
		{
			Debug.Log("AppManagerBase.Init()");
			_current = this;
			// Read only during Init. When the variable is unset or empty, the scene's value stays.
			string address = Environment.GetEnvironmentVariable("RING_SERVER_ADDRESS");
			if (!string.IsNullOrEmpty(address))
			{
				_serverAddress = address;
			}
			_flurryAgent = new FlurryAgent();
			// Replaces any Facebook assigned in the scene.
			_facebook = new Facebook();
		}

		public GameService GameService
		{
			get { return _gameService; }
			set { _gameService = value; }
		}

		public FlurryAgent FlurryAgent
		{
			get { return _flurryAgent; }
		}

		public bool IsPasued
		{
			get { return _isPaused; }
			set { _isPaused = value; }
		}

		public Transform ResourceMgr
		{
			get { return _resourceMgr; }
		}

		public string ServerAddress
		{
			get { return _serverAddress; }
		}

		public string BundleID
		{
			get { return VelveNo.Curious.Ring.Framework.Instance.ConfigAgent.BundleID; }
		}

		public string BundleVersion
		{
			get { return VelveNo.Curious.Ring.Framework.Instance.ConfigAgent.BundleVersion; }
		}

		public string AppVersion
		{
			get { return VelveNo.Curious.Ring.Framework.Instance.ConfigAgent.BundleVersion; }
		}

		public byte[] Screenshot
		{
			get { return _screenshot; }
		}

		/// <summary>Captures the screen at the end of the frame into Screenshot.</summary>
		public IEnumerator ScreenCapture()
		{
			// ReadPixels must run after the frame has rendered, hence the wait.
			yield return new WaitForEndOfFrame();
			Texture2D tex = new Texture2D(Screen.width, Screen.height);
			tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
			tex.Apply();
			_screenshot = tex.EncodeToPNG();
			// Frees the texture. Only the PNG bytes are kept.
			Destroy(tex);
			Debug.Log("AppManagerBase.ScreenCapture(): " + _screenshot.Length + " bytes");
		}
	}
}
