using UnityEngine;

/// <summary>
/// Pages side by side under _pageParentTransform, _pageWidth apart; sliding shows one of them.
/// </summary>
public class Amidakuji_Component_slidingPage : MonoBehaviour
{
	public Transform _pageParentTransform;
	public float _pageWidth = 10f;
	private int _currentPage;
	private bool _isShown;

	public int CurrentPage
	{
		get { return _currentPage; }
	}

	public bool IsShown
	{
		get { return _isShown; }
		set
		{
			_isShown = value;
			_pageParentTransform.gameObject.SetActive(value);
		}
	}

	public void SlideTo(int page)
	{
		_currentPage = Mathf.Clamp(page, 0, Mathf.Max(0, _pageParentTransform.childCount - 1));
		_pageParentTransform.localPosition = new Vector3(-_currentPage * _pageWidth, _pageParentTransform.localPosition.y, _pageParentTransform.localPosition.z);
	}
}
