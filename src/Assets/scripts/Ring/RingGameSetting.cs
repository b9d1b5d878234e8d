/*
 * Holds serializable volume, time-limit and turn settings and converts them to a JSON string.
 */
using SimpleJSON;

[System.Serializable]
public class RingGameSetting
{
	public float musicVolume;
	public float soundVolume;
	public float gameTimeLimit;
	public bool isTurnExternal;

	public RingGameSetting()
	{
	}

	public string ToJSON()
	{
		// musicVolume is inserted into the parsed JSON text as a quoted string; the other three
		// fields are set through typed setters.
		JSONNode jObj = JSON.Parse("{\"musicVolume\":\"" + this.musicVolume + "\"}");
		jObj["soundVolume"].AsFloat = this.soundVolume;
		jObj["gameTimeLimit"].AsFloat = this.gameTimeLimit;
		jObj["isTurnExternal"].AsBool = this.isTurnExternal;

		return jObj.ToString ();
	}
}
