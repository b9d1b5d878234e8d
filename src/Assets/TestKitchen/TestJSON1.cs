/*
 * Parses two one-key objects, nests the second under "test2Field" in the first, and writes the
 * serialized result to testJSON.txt. The values 1 and 2 sit inside quotes, so they are strings.
 */
using UnityEngine;
using System.IO;
using SimpleJSON;

public class TestJSON1 : MonoBehaviour {

	// Use this for initialization
	void Start () {
		JSONNode newJSONNodeItem = JSONNode.Parse("{\"test1\":\"" + 1 + "\"}");
		JSONNode newJSONNodeItem2 = JSONNode.Parse("{\"test2\":\"" + 2 + "\"}");
		newJSONNodeItem.Add("test2Field", newJSONNodeItem2);
		string newString = newJSONNodeItem.ToString();
		File.WriteAllText(Application.persistentDataPath + Path.DirectorySeparatorChar + "testJSON.txt", newString);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
