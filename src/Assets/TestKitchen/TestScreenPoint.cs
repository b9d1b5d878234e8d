/*
 * Each frame records this object's position. While the left mouse button is held, it also records
 * the mouse position in screen and world space, the mouse's offset from this object, and the
 * camera ray as text, so they can be inspected.
 */
using UnityEngine;

public class TestScreenPoint : MonoBehaviour {

	public Vector3 transformPos;
	public Vector3 mousePos;
	public Vector3 worldMousePos;
	public Vector3 localMousePos;
	public string ScreenPt;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transformPos = transform.position;
		if (Input.GetMouseButton(0)) {
			mousePos = Input.mousePosition;
			worldMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			localMousePos = worldMousePos - transform.position;
			ScreenPt = Camera.main.ScreenPointToRay(Input.mousePosition).ToString();
		}
	}
}
