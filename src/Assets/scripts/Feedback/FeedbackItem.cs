using System;

/// <summary>
/// One feedback prompt shown to the player after an important event, saved until uploaded.
/// </summary>
[Serializable]
public class FeedbackItem
{
	public string _timestamp;
	public string _platform;
	public string _language;

	public FeedbackItem()
	{
		_timestamp = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
		_platform = UnityEngine.Application.platform.ToString();
		_language = UnityEngine.Application.systemLanguage.ToString();
	}

	public string ToJSON()
	{
		return "{\"timestamp\":\"" + _timestamp + "\",\"platform\":\"" + _platform + "\",\"language\":\"" + _language + "\"}";
	}

	public override string ToString()
	{
		return ToJSON();
	}
}
