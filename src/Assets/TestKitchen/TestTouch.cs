/*
 * Reports the first touch's phase. On Began or Ended, a coroutine sets the label and grows its
 * font toward 50 over about one second, then resets the font to 0. Frames in between show
 * "Dragging" while a drag is active.
 */
using UnityEngine;
using System.Collections;

public class TestTouch : MonoBehaviour {

	public TextMesh _text1;
	public TextMesh _text2;
	public bool _dragging = false;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.touchCount == 0){
			return;
		}
		if(Input.GetTouch(0).phase == TouchPhase.Began){
			StartCoroutine(Begin());
		}else if(Input.GetTouch(0).phase == TouchPhase.Ended){
			StartCoroutine(Ended());
		}else if(_dragging){
			_text2.text = "Dragging";
		}
	}

	private IEnumerator Begin(){
		_dragging = true;
		_text1.text = "Began";
		float time = 0;
		while(time < 1){
			// At time 0.5 the font size is 25.
			_text1.fontSize = (int)(time * 50);
			yield return 0;
			time += Time.deltaTime;
		}
		_text1.fontSize = 0;
	}

	private IEnumerator Ended(){
		_dragging = false;
		_text1.text = "Ended";
		// The coroutine runs up to its first yield at once, so the position comes from the same
		// frame as the Ended phase.
		_text2.text = Input.GetTouch(0).position.ToString();
		float time = 0;
		while(time < 1){
			_text1.fontSize = (int)(time * 50);
			yield return 0;
			time += Time.deltaTime;
		}
		_text1.fontSize = 0;
	}
}
