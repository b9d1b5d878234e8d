/*
 * Joins the report's profile and report JSON fragments into one object, detaches the "reports"
 * entry with Remove, and logs the detached part and the remaining profile at error level.
 */
using UnityEngine;
using SimpleJSON;
using TALVEFEN.Ring;

public class TestJSON : MonoBehaviour {

	public RingAppManager _appMgr;
	public RingUserProfile _userProfile;
	public RingReport _ringReport;
	
	// Use this for initialization
	void Start () {
		_appMgr = RingAppManager.Instance;
		_userProfile = _appMgr.DataMgr.SelectedUserProfile;
		
		// Both fragments are wrapped in one pair of braces, so together they must parse as the
		// members of a single object.
		string jsonString = "{" + _ringReport.GetProfileJsonString() + "," + _ringReport.GetAllReportJsonString() + "}";
		JSONNode jsonNode = JSONNode.Parse(jsonString);
		JSONNode reportsJsonNode = jsonNode.Remove("reports");
		Debug.LogError("reportsJSONNode = " + reportsJsonNode.ToString());
		Debug.LogError("profileJSONNode = " + jsonNode.ToString());
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
