/*
 * Destroys the object of any 2D collider named "Quad" that enters this trigger.
 */
using UnityEngine;

public class TestTrigger : MonoBehaviour {

	void Start () {}
	
	void Update () {}
	
	void OnTriggerEnter2D(Collider2D collider){
		if(collider.name == "Quad"){
			Destroy(collider.gameObject);
		}
	}
}
