/*
 * Each frame measures the world height and width visible to the orthographic main camera. It
 * scales a banner transform to a dpi-adjusted 320 by 50 pixel size, pins the banner to the bottom
 * of the view, and writes the measurements to the attached TextMesh. Start computes the same
 * values once, before the dynamic sizes are set.
 */
using UnityEngine;

public class TestSize : MonoBehaviour {

	public Vector2 _mousePosWorld;
	public Vector2 _mousePosScreen;
	public float _dynScreenFullHeight;
	public float _dynScreenFullWidth;
	public Vector2 _centerScreen;
	public Vector2 _ScreenFullSize;
	public Vector2 _bannerSize;
	public Transform _fakeBanner;
	public TextMesh _text;

	// Use this for initialization
	void Start () {
		_text = GetComponent<TextMesh>();
		_centerScreen = Camera.main.ScreenToWorldPoint(
			new Vector2(Screen.width/2, Screen.height/2));
		_ScreenFullSize = Camera.main.WorldToScreenPoint(
			new Vector2(_dynScreenFullWidth/2, _dynScreenFullHeight/2));
		_bannerSize = Camera.main.ScreenToWorldPoint(
			new Vector2(Screen.width/2 + 320, Screen.height/2 + 50));
	}

	// Update is called once per frame
	void Update () {
		// Five touches show the renderer, and it stays shown until every touch lifts.
		if(Input.touchCount == 5){
			renderer.enabled = true;
		}
		if(Input.touchCount == 0){
			renderer.enabled = false;
		}
		// orthographicSize is half the visible height. With size 5 on a 1280 by 720 screen, the
		// height is 10 and the width about 17.78.
		_dynScreenFullHeight = Camera.main.orthographicSize * 2;
		_dynScreenFullWidth = _dynScreenFullHeight * Screen.width/Screen.height;
		_centerScreen = Camera.main.ScreenToWorldPoint(
			new Vector2(Screen.width/2, Screen.height/2));
		_ScreenFullSize = Camera.main.WorldToScreenPoint(
			new Vector2(_dynScreenFullWidth/2, _dynScreenFullHeight/2));
		// A dpi of 0 falls back to 160, giving a ratio of 1. At 320 dpi the offsets double to 640
		// by 100 pixels.
		float scaleRatio = Screen.dpi == 0 ? 160 : Screen.dpi;
		_bannerSize = Camera.main.ScreenToWorldPoint(
			new Vector2(Screen.width/2 + 320 * scaleRatio/160, Screen.height/2 + 50 * scaleRatio/160));
		// _bannerSize is a world point, so it equals the banner's world size only when the screen
		// centre maps to the world origin.
		_fakeBanner.localScale = new Vector2(_bannerSize.x, _bannerSize.y);
		// Raising the banner by half its height from the bottom edge makes its lower edge meet the
		// bottom of the view.
		_fakeBanner.localPosition = new Vector3(0, _fakeBanner.localScale.y/2 - _dynScreenFullHeight/2, 0);
		_mousePosScreen = Input.mousePosition;
		_mousePosWorld = Camera.main.ScreenToWorldPoint(_mousePosScreen);
		_text.text = "Screen : " +_ScreenFullSize.x + " x " +_ScreenFullSize.y +
			"\nBanner : " + Camera.main.WorldToScreenPoint(
			new Vector2(-_dynScreenFullWidth/2+_fakeBanner.localScale.x, -_dynScreenFullHeight/2+_fakeBanner.localScale.y)) +
			"\ndpi : " + Screen.dpi;
	}
}
