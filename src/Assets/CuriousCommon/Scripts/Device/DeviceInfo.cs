/*
 * Captures the screen size, density and hardware capabilities that Unity's Screen and SystemInfo
 * report, and serializes them to a JSON string with SimpleJSON. The values are read once, in the
 * constructor. Later changes to the window or device appear only in a newly made instance. The
 * public fields match the JSON keys one for one, and the class is marked serializable, so Unity's
 * serializer can store the same fields.
 */
using SimpleJSON;
using UnityEngine;

[System.Serializable]
public class DeviceInfo
{
	/// <summary>
	/// Screen size in pixels, taken from the integer Screen.width and Screen.height but stored as
	/// floats.
	/// </summary>
	public float screenWidth;
	public float screenHeight;
	public float dpi;
	public string deviceModel;
	public string deviceName;
	public string deviceType;
	public string graphicsDeviceName;
	public string graphicsDeviceType;
	public string graphicsDeviceVendor;
	public string graphicsDeviceVersion;
	public int graphicsMemorySize;
	public int graphicsPixelFillrate;
	public int graphicsShaderLevel;
	public int maxTextureSize;
	public string npotSupport;
	public string operatingSystem;
	public int processorCount;
	public string processorType;
	public int supportedRenderTargetCount;
	public bool supports3DTextures;
	public bool supportsAccelerometer;
	public bool supportsComputeShaders;
	public bool supportsGyroscope;
	public bool supportsImageEffects;
	public bool supportsInstancing;
	public bool supportsLocationService;
	public bool supportsRenderTextures;
	public bool supportsRenderToCubemap;
	public bool supportsShadows;
	public bool supportsSparseTextures;
	public int supportsStencil;
	public bool supportsVibration;
	public int systemMemorySize;

	/// <summary>
	/// Copies each value once. Enum properties such as deviceType and npotSupport are stored as
	/// their names through ToString.
	/// </summary>
	public DeviceInfo()
	{
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		dpi = Screen.dpi;
		deviceModel = SystemInfo.deviceModel;
		deviceName = SystemInfo.deviceName;
		deviceType = SystemInfo.deviceType.ToString();
		graphicsDeviceName = SystemInfo.graphicsDeviceName;
		graphicsDeviceVendor = SystemInfo.graphicsDeviceVendor;
		graphicsDeviceVersion = SystemInfo.graphicsDeviceVersion;
		graphicsMemorySize = SystemInfo.graphicsMemorySize;
		graphicsPixelFillrate = SystemInfo.graphicsPixelFillrate;
		graphicsShaderLevel = SystemInfo.graphicsShaderLevel;
		maxTextureSize = SystemInfo.maxTextureSize;
		npotSupport = SystemInfo.npotSupport.ToString();
		operatingSystem = SystemInfo.operatingSystem;
		processorCount = SystemInfo.processorCount;
		processorType = SystemInfo.processorType;
		supportedRenderTargetCount = SystemInfo.supportedRenderTargetCount;
		supports3DTextures = SystemInfo.supports3DTextures;
		supportsAccelerometer = SystemInfo.supportsAccelerometer;
		supportsComputeShaders = SystemInfo.supportsComputeShaders;
		supportsGyroscope = SystemInfo.supportsGyroscope;
		supportsImageEffects = SystemInfo.supportsImageEffects;
		supportsInstancing = SystemInfo.supportsInstancing;
		supportsLocationService = SystemInfo.supportsLocationService;
		supportsRenderTextures = SystemInfo.supportsRenderTextures;
		supportsRenderToCubemap = SystemInfo.supportsRenderToCubemap;
		supportsShadows = SystemInfo.supportsShadows;
		supportsSparseTextures = SystemInfo.supportsSparseTextures;
		supportsStencil = SystemInfo.supportsStencil;
		supportsVibration = SystemInfo.supportsVibration;
		systemMemorySize = SystemInfo.systemMemorySize;
	}

	/// <summary>
	/// Produces a flat JSON object with one key per field, in field order.
	/// </summary>
	public string ToJSON()
	{
		// Seeds the object by parsing a one-key literal, with screenWidth concatenated in as text.
		// Each assignment below goes through the indexer and adds its key to this object.
		JSONNode node = JSON.Parse("{\"screenWidth\":\"" + screenWidth + "\"}");
		node["screenHeight"].AsFloat = screenHeight;
		node["dpi"].AsFloat = dpi;
		// Null or empty strings are written as the text "null" instead of being left out, so every
		// string key is present in the output.
		node["deviceModel"] = (string.IsNullOrEmpty(deviceModel) ? "null" : deviceModel);
		node["deviceName"] = (string.IsNullOrEmpty(deviceName) ? "null" : deviceName);
		node["deviceType"] = (string.IsNullOrEmpty(deviceType) ? "null" : deviceType);
		node["graphicsDeviceName"] = (string.IsNullOrEmpty(graphicsDeviceName) ? "null" : graphicsDeviceName);
		node["graphicsDeviceType"] = (string.IsNullOrEmpty(graphicsDeviceType) ? "null" : graphicsDeviceType);
		node["graphicsDeviceVendor"] = (string.IsNullOrEmpty(graphicsDeviceVendor) ? "null" : graphicsDeviceVendor);
		node["graphicsDeviceVersion"] = (string.IsNullOrEmpty(graphicsDeviceVersion) ? "null" : graphicsDeviceVersion);
		// Counts and sizes go in through AsInt exactly as SystemInfo reported them, with no unit
		// conversion.
		node["graphicsMemorySize"].AsInt = graphicsMemorySize;
		node["graphicsPixelFillrate"].AsInt = graphicsPixelFillrate;
		node["graphicsShaderLevel"].AsInt = graphicsShaderLevel;
		node["maxTextureSize"].AsInt = maxTextureSize;
		node["npotSupport"] = (string.IsNullOrEmpty(npotSupport) ? "null" : npotSupport);
		node["operatingSystem"] = (string.IsNullOrEmpty(operatingSystem) ? "null" : operatingSystem);
		node["processorCount"].AsInt = processorCount;
		node["processorType"] = (string.IsNullOrEmpty(processorType) ? "null" : processorType);
		node["supportedRenderTargetCount"].AsInt = supportedRenderTargetCount;
		// Capability flags are written through AsBool. supportsStencil is the only support value
		// written through AsInt, matching its int field.
		node["supports3DTextures"].AsBool = supports3DTextures;
		node["supportsAccelerometer"].AsBool = supportsAccelerometer;
		node["supportsComputeShaders"].AsBool = supportsComputeShaders;
		node["supportsGyroscope"].AsBool = supportsGyroscope;
		node["supportsImageEffects"].AsBool = supportsImageEffects;
		node["supportsInstancing"].AsBool = supportsInstancing;
		node["supportsLocationService"].AsBool = supportsLocationService;
		node["supportsRenderTextures"].AsBool = supportsRenderTextures;
		node["supportsRenderToCubemap"].AsBool = supportsRenderToCubemap;
		node["supportsShadows"].AsBool = supportsShadows;
		node["supportsSparseTextures"].AsBool = supportsSparseTextures;
		node["supportsStencil"].AsInt = supportsStencil;
		node["supportsVibration"].AsBool = supportsVibration;
		node["systemMemorySize"].AsInt = systemMemorySize;
		// Serializes the whole node, so the caller gets one string holding every key.
		return node.ToString();
	}
}
