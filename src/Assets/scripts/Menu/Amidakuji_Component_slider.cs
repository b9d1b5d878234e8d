using UnityEngine;

/// <summary>
/// A horizontal slider: its knob moves along a track of _length world units centred on the slider.
/// </summary>
public class Amidakuji_Component_slider : MonoBehaviour
{
	public Transform _knob;
	public float _length = 4f;
	private float _percentage;

	public float Percentage
	{
		get { return _percentage; }
	}

	public void SlideToPercentage(float percentage)
	{
		_percentage = Mathf.Clamp01(percentage);
		_knob.localPosition = new Vector3((_percentage - 0.5f) * _length, _knob.localPosition.y, _knob.localPosition.z);
	}

	/// <summary>Moves the knob under a world point and returns the new percentage.</summary>
	public float SlideToWorldPoint(Vector3 worldPoint)
	{
		Vector3 local = transform.InverseTransformPoint(worldPoint);
		SlideToPercentage(local.x / _length + 0.5f);
		return _percentage;
	}
}
