// Stand-in for Unity 4's runtime services (UnityEngine): Debug, Time, Application, Screen, SystemInfo.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Debug
	{
		static readonly List<string> _lines = new List<string>();
		/// <summary>Host API: where log lines are written as they come (null: kept only).</summary>
		public static TextWriter Writer;
		/// <summary>Host API: the log lines so far (the last 5000).</summary>
		public static string[] Lines { get { lock (_lines) return _lines.ToArray(); } }
		public static void ClearLines() { lock (_lines) _lines.Clear(); }

		static void Write(string level, object message)
		{
			string line = level + (message == null ? "Null" : message.ToString());
			lock (_lines)
			{
				_lines.Add(line);
				if (_lines.Count > 5000) _lines.RemoveRange(0, 1000);
				if (Writer != null) Writer.WriteLine(line);
			}
		}
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception e) { Write("Exception: ", e); }
	}

	public static class Time
	{
		static float _timeScale = 1f;
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static int frameCount { get { return Host.Frame; } }
		public static float timeScale { get { return _timeScale; } set { _timeScale = value; } }
		internal static void Advance(float dt)
		{
			deltaTime = dt * _timeScale;
			time += deltaTime;
		}
		internal static void Reset() { _timeScale = 1f; deltaTime = 0f; }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }
	public enum SystemLanguage { Afrikaans, Arabic, Chinese, English, French, German, Japanese, Korean, Spanish, Unknown }

	public static class Application
	{
		static string _dataPath;
		/// <summary>The data folder: setting RING_DATA_PATH, else ~/.local/share/Ring (host may set it).</summary>
		public static string persistentDataPath
		{
			get
			{
				if (_dataPath == null)
				{
					string env = Environment.GetEnvironmentVariable("RING_DATA_PATH");
					_dataPath = !string.IsNullOrEmpty(env) ? env
						: Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Ring");
				}
				Directory.CreateDirectory(_dataPath);
				return _dataPath;
			}
			set { _dataPath = value; }
		}
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		/// <summary>Host API: set once Quit was called.</summary>
		public static bool Quitting;
		/// <summary>
		/// Only logs and sets Quitting; nothing stops here, unlike Unity, which closes the player.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit()"); Quitting = true; }
		public static void LoadLevel(int index) { Debug.Log("Application.LoadLevel(" + index + ")"); Host.RequestedLevel = index.ToString(); }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed, writable fields here, unlike Unity, where width, height and dpi are read-only and
		/// report the actual display.
		/// </summary>
		public static int width = 640;
		public static int height = 1136;
		public static float dpi = 326f;
	}

	public enum DeviceType { Unknown, Handheld, Console, Desktop }
	public enum NPOTSupport { None, Restricted, Full }

	/// <summary>The machine's own figures where it has them; the graphics figures of a device without a GPU.</summary>
	public static class SystemInfo
	{
		public static string deviceName { get { return Environment.MachineName; } }
		public static string deviceModel { get { return "PC"; } }
		/// <summary>
		/// Returns the machine name, the same as deviceName, unlike Unity, which gives a
		/// hardware-derived identifier.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static string processorType { get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString(); } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
		public static int graphicsMemorySize { get { return 0; } }
		public static string graphicsDeviceName { get { return "none"; } }
		public static string graphicsDeviceVendor { get { return "none"; } }
		public static string graphicsDeviceVersion { get { return "none"; } }
		public static int graphicsShaderLevel { get { return 0; } }
		public static int graphicsPixelFillrate { get { return 0; } }
		public static int maxTextureSize { get { return 0; } }
		public static int supportedRenderTargetCount { get { return 0; } }
		public static NPOTSupport npotSupport { get { return NPOTSupport.None; } }
		public static bool supportsShadows { get { return false; } }
		public static bool supportsRenderTextures { get { return false; } }
		public static bool supportsRenderToCubemap { get { return false; } }
		public static bool supportsImageEffects { get { return false; } }
		public static bool supportsComputeShaders { get { return false; } }
		public static bool supports3DTextures { get { return false; } }
		public static bool supportsInstancing { get { return false; } }
		public static bool supportsSparseTextures { get { return false; } }
		public static int supportsStencil { get { return 0; } }
		public static bool supportsAccelerometer { get { return false; } }
		public static bool supportsGyroscope { get { return false; } }
		public static bool supportsLocationService { get { return false; } }
		public static bool supportsVibration { get { return false; } }
	}
}
