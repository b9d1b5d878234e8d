/*
 * Creates 24 quads under this object, each flattened to a thin line.
 */
using UnityEngine;

public class TestQuadScale : MonoBehaviour {

	void Start () {
		for(float i = 0; i < 24; i++){
			GameObject fakeQuad = GameObject.CreatePrimitive(PrimitiveType.Quad);
			fakeQuad.transform.parent = this.transform;
			fakeQuad.transform.localScale = new Vector3(fakeQuad.transform.localScale.x, 0.001f, 1);
			// The lines stack upward in steps of 0.125 from -1.5, so the last one sits at 1.375.
			fakeQuad.transform.localPosition = new Vector3(1f, -1.5f + i * 0.125f, 0);
		}
	}

	private void Update () {
	}
}
