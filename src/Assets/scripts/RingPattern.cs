using System.Collections;
using UnityEngine;

/// <summary>
/// The pattern pop-up: shows the detected pattern's item with its count for _showTime seconds.
/// </summary>
public class RingPattern : MonoBehaviour
{
	public Transform[] _patternItems;
	public float _showTime = 2f;

	public void PopUp(int patternIndex, int count)
	{
		Transform item = _patternItems[patternIndex];
		item.gameObject.SetActive(true);
		item.GetComponent<TextMesh>().text = "x" + count;
		StartCoroutine(Hide(item));
	}

	IEnumerator Hide(Transform item)
	{
		yield return new WaitForSeconds(_showTime);
		item.gameObject.SetActive(false);
	}
}
