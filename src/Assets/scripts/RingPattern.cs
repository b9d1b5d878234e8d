using System.Collections;
using UnityEngine;

/// <summary>
/// The pattern pop-up: shows the detected pattern's item with its count for _showTime seconds.
/// </summary>
public class RingPattern : MonoBehaviour
{
	public Transform[] _patternItems;
	public float _showTime = 2f;
	int[] _popUps;	// per item: how many times it popped up, so that only the last pop-up's timer hides it

	public void PopUp(int patternIndex, int count)
	{
		if (_popUps == null) _popUps = new int[_patternItems.Length];
		Transform item = _patternItems[patternIndex];
		item.gameObject.SetActive(true);
		item.GetComponent<TextMesh>().text = "x" + count;
		// Pre-increment hands this pop-up's number to its timer; another pop-up within _showTime
		// bumps it, so the earlier timer finds a mismatch and leaves the item shown.
		StartCoroutine(Hide(patternIndex, ++_popUps[patternIndex]));
	}

	IEnumerator Hide(int patternIndex, int popUp)
	{
		yield return new WaitForSeconds(_showTime);
		if (_popUps[patternIndex] == popUp) _patternItems[patternIndex].gameObject.SetActive(false);
	}
}
