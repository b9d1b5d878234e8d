using UnityEngine;
using System.Collections;
using System.IO;

public class TestWWW : MonoBehaviour {

	public string _url;
	private static string PATH { get { return Path.Combine(Application.persistentDataPath, "text.txt"); } }

	// Use this for initialization
	void Start () {
		StartCoroutine(DownloadText(_url));
	}
	
	// Update is called once per frame
	void Update () {}

	private IEnumerator DownloadText(string url){
		WWW www = new WWW(url);
		// Yielding the WWW resumes the coroutine once the request has finished.
		yield return www;
		if(!www.isDone){
			yield return 0;
		}
		// Overwrites the same file on every run.
		File.WriteAllText(PATH, www.text);
	}
}
