namespace VelveNo.Curious.Helper
{
	/// <summary>
	/// Whether the extra debug logs are written (setting RING_DEBUG=1).
	/// </summary>
	public static class DebugHelper
	{
		public static bool IsDebug = System.Environment.GetEnvironmentVariable("RING_DEBUG") == "1";
	}
}
