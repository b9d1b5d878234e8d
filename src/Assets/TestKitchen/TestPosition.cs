using UnityEngine;

public class TestPosition : MonoBehaviour {

	public Vector3 _position;
	
	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {
		// Copied every frame so the world position shows in the inspector.
		_position = transform.position;
	}
}
