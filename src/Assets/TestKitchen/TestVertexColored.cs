/*
 * Colours the first four vertices alternately with the start and end colours. The mesh needs at
 * least four vertices, and any further vertices keep the all-zero colour.
 */
using UnityEngine;

public class TestVertexColored : MonoBehaviour {

	public Color startColor = Color.red;
	public Color endColor = Color.blue;

	void Start () {
		var mesh = GetComponent<MeshFilter>().mesh;
		var colors = new Color[mesh.vertices.Length];
		colors[0] = startColor;
		colors[1] = endColor;
		colors[2] = startColor;
		colors[3] = endColor;
		mesh.colors = colors;
	}
	
	void Update () {}
}
