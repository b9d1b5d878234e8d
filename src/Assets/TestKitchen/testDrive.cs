/*
 * An empty behaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class testDrive : MonoBehaviour {

	void Start () {
	}

	void Update () {
	}
}
