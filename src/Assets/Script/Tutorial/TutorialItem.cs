/*
 * Drives the on-screen tutorial effects: coloured speech popups that wobble and then hide, a
 * looping three-light flip animation, a hand sprite that fades in, swings and fades out, and a
 * pulsing scale highlight on any given transform. The public methods start Unity coroutines, and
 * the coroutines read the shared flags _flipLightEnd and _indicatingStop each frame so that
 * callers can cut the flip and pulse animations short. Text is chosen per system language: Chinese
 * shows the "zh_TW" child, and every other language shows "en". Popup slots are reused, because
 * ArrowAnim restores each slot to its default state when it ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialItem : MonoBehaviour {

	public Color _colorOfString;
	public Transform _flipLightOne;
	public Transform _flipLightTwo;
	public Transform _flipLightThree;

	public Transform _touchHandCenterTransform;
	public Transform _touchHandTransform;

	/// <summary>
	/// Set by FlipLightOff and cleared by FlipLightOn; FlipLight polls it every frame and hides all
	/// three lights as soon as it is true.
	/// </summary>
	public bool _flipLightEnd = false;
	public bool _flipDone = false;
	/// <summary>
	/// Polled every frame by Indicating; once true, the pulsing transform snaps back to its
	/// original scale and the coroutine ends.
	/// </summary>
	public bool _indicatingStop = false;
	public bool FlipLightEnd{
		get{
			return _flipLightEnd;
		}
		set{
			_flipLightEnd = value;
		}
	}

	public bool FlipDone{
		get{
			return _flipDone;
		}
		set{
			_flipDone = value;
		}
	}

	public bool IndicatingStop{
		get{
			return _indicatingStop;
		}
		set{
			_indicatingStop = value;
		}
	}
	
	#region popup
	/// <summary>
	/// Indexed by the index argument of StringPopUp and ItemPopUp; Start colours the first 8 of
	/// each array, so each array must hold at least 8 entries. Each entry needs "popup_space",
	/// "popup_txt" and "popup_item" children.
	/// </summary>
	public Transform[] _popupExt;
	public Transform[] _popupInt;
	public Transform[] _popupObject;
	
	public Transform[] PopupObject{
		get{
			return _popupObject;
		}
		set{
			_popupObject = value;
		}
	}
	#endregion

	#region Plane and Text

	public Transform _tutorialEndPlane;
	public Transform _tutorialStartText;
	public Transform _battleTutorialStartText;
	public Transform _tutorialEndText;
	
	public Transform TutorialEndPlane{
		get{
			return _tutorialEndPlane;
		}
		set{
			_tutorialEndPlane = value;
		}
	}
	
	public Transform TutorialStartText{
		get{
			return _tutorialStartText;
		}
		set{
			_tutorialStartText = value;
		}
	}
	
	public Transform BattleTutorialStartText{
		get{
			return _battleTutorialStartText;
		}
		set{
			_battleTutorialStartText = value;
		}
	}
	
	public Transform TutorialEndText{
		get{
			return _tutorialEndText;
		}
		set{
			_tutorialEndText = value;
		}
	}
	#endregion
	
	/// <summary>
	/// Tints every popup text once, then shows only the language child that matches the device and
	/// tints it, so later popups need only toggle visibility.
	/// </summary>
	void Start () {
		for(int i=0; i<8; i++)
		{
			_popupExt[i].FindChild("popup_txt").GetComponent<TextMesh>().color = _colorOfString;
			_popupInt[i].FindChild("popup_txt").GetComponent<TextMesh>().color = _colorOfString;
		}
		
		// Object popups keep their text one level deeper, so the first two children of "popup_txt"
		// are tinted instead of the node itself.
		for (int i = 0; i< _popupObject.Length; i++) {
			_popupObject[i].FindChild("popup_txt").GetChild(0).GetComponent<TextMesh>().color = _colorOfString;
			_popupObject[i].FindChild("popup_txt").GetChild(1).GetComponent<TextMesh>().color = _colorOfString;
		}
		
		SystemLanguage sl = Application.systemLanguage;
		switch ( sl ) {

		case SystemLanguage.Chinese:
			_tutorialStartText.FindChild("en").gameObject.SetActive(false);
			_tutorialEndText.FindChild("en").gameObject.SetActive(false);
			_battleTutorialStartText.FindChild("en").gameObject.SetActive(false);
			_tutorialStartText.FindChild("zh_TW").gameObject.SetActive(true);
			_tutorialEndText.FindChild("zh_TW").gameObject.SetActive(true);
			_battleTutorialStartText.FindChild("zh_TW").gameObject.SetActive(true);
			_tutorialStartText.FindChild("zh_TW").GetComponent<TextMesh>().color = _colorOfString;
			_tutorialEndText.FindChild("zh_TW").GetComponent<TextMesh>().color = _colorOfString;
			_battleTutorialStartText.FindChild("zh_TW").GetComponent<TextMesh>().color = _colorOfString;
			break;
		default : 
			_tutorialStartText.FindChild("en").gameObject.SetActive(true);
			_tutorialEndText.FindChild("en").gameObject.SetActive(true);
			_battleTutorialStartText.FindChild("en").gameObject.SetActive(true);
			_tutorialStartText.FindChild("zh_TW").gameObject.SetActive(false);
			_tutorialEndText.FindChild("zh_TW").gameObject.SetActive(false);
			_battleTutorialStartText.FindChild("zh_TW").gameObject.SetActive(false);
			_tutorialStartText.FindChild("en").GetComponent<TextMesh>().color = _colorOfString;
			_tutorialEndText.FindChild("en").GetComponent<TextMesh>().color = _colorOfString;
			_battleTutorialStartText.FindChild("en").GetComponent<TextMesh>().color = _colorOfString;
			break;
		}	
	}
	
	void Update () {
	}

	#region popup functions  
	/// <summary>
	/// Sizes the background through "popup_space", places and fills the text, and hides
	/// "popup_item" so only the string shows. ArrowAnim then wobbles the popup for timeLimit
	/// seconds and hides it again.
	/// </summary>
	public void StringPopUp(bool external, int index, string mString, Vector3 stringPos, Vector3 spaceScale, float timeLimit)
	{
		if (external) {
			_popupExt[index].FindChild("popup_space").localScale = spaceScale;
			_popupExt[index].FindChild("popup_txt").localPosition = stringPos;
			_popupExt[index].FindChild("popup_txt").GetComponent<TextMesh>().text = mString;
			
			_popupExt[index].gameObject.SetActive(true);
			_popupExt[index].FindChild("popup_txt").gameObject.SetActive(true);
			_popupExt[index].FindChild("popup_item").gameObject.SetActive(false);
			StartCoroutine(ArrowAnim(_popupExt[index], timeLimit));
		} else {
			_popupInt[index].FindChild("popup_space").localScale = spaceScale;
			_popupInt[index].FindChild("popup_txt").localPosition = stringPos;
			_popupInt[index].FindChild("popup_txt").GetComponent<TextMesh>().text = mString;

			_popupInt[index].gameObject.SetActive(true);
			_popupInt[index].FindChild("popup_txt").gameObject.SetActive(true);
			_popupInt[index].FindChild("popup_item").gameObject.SetActive(false);
			StartCoroutine(ArrowAnim(_popupInt[index], timeLimit));
		}
	}
	
	/// <summary>
	/// Shows a fresh copy of item in place of text. The copy is parented under "popup_item", and
	/// child 0 is then positioned, so the copy is the one moved only when "popup_item" was empty
	/// beforehand; ArrowAnim empties it at the end.
	/// </summary>
	public void ItemPopUp(bool external, int index, Transform item, Vector3 itemPos, Vector3 spaceScale, float timeLimit)
	{
		Transform item_ext;
		Transform item_int;
		if(external)
		{
			_popupExt[index].FindChild("popup_space").localScale = spaceScale;
			_popupExt[index].gameObject.SetActive(true);
			_popupExt[index].FindChild("popup_txt").gameObject.SetActive(false);
			// Instantiate copies the prefab, so the caller's item is never reparented or
			// destroyed; ArrowAnim destroys only this copy.
			item_ext = Instantiate(item) as Transform;
			item_ext.parent = _popupExt[index].FindChild("popup_item");
			_popupExt[index].FindChild("popup_item").GetChild(0).localPosition = itemPos;
			
			SystemLanguage sl = Application.systemLanguage;
			switch ( sl ) {
				
			case SystemLanguage.Chinese:
				// The copied item must have a "txt" child with "en" and "zh_TW" children; only the
				// visible one is tinted.
				_popupExt[index].FindChild("popup_item").GetChild(0).FindChild("txt").FindChild("zh_TW").GetComponent<TextMesh>().color = _colorOfString;
				_popupExt[index].FindChild("popup_item").GetChild(0).FindChild("txt").FindChild("en").gameObject.SetActive(false);
				_popupExt[index].FindChild("popup_item").GetChild(0).FindChild("txt").FindChild("zh_TW").gameObject.SetActive(true);
				break;
			default : 
				_popupExt[index].FindChild("popup_item").GetChild(0).FindChild("txt").FindChild("en").GetComponent<TextMesh>().color = _colorOfString;
				_popupExt[index].FindChild("popup_item").GetChild(0).FindChild("txt").FindChild("en").gameObject.SetActive(true);
				_popupExt[index].FindChild("popup_item").GetChild(0).FindChild("txt").FindChild("zh_TW").gameObject.SetActive(false);
				break;
			}
			
			_popupExt[index].FindChild("popup_item").gameObject.SetActive(true);
			StartCoroutine(ArrowAnim(_popupExt[index], timeLimit));
		}
		else
		{
			_popupInt[index].FindChild("popup_space").localScale = spaceScale;
			_popupInt[index].gameObject.SetActive(true);
			_popupInt[index].FindChild("popup_txt").gameObject.SetActive(false);
			item_int = Instantiate(item) as Transform;
			item_int.parent = _popupInt[index].FindChild("popup_item");
			_popupInt[index].FindChild("popup_item").GetChild(0).localPosition = itemPos;
			
			SystemLanguage sl = Application.systemLanguage;
			switch ( sl ) {
				
			case SystemLanguage.Chinese:
				_popupInt[index].FindChild("popup_item").GetChild(0).FindChild("txt").FindChild("zh_TW").GetComponent<TextMesh>().color = _colorOfString;
				_popupInt[index].FindChild("popup_item").GetChild(0).FindChild("txt").FindChild("en").gameObject.SetActive(false);
				_popupInt[index].FindChild("popup_item").GetChild(0).FindChild("txt").FindChild("zh_TW").gameObject.SetActive(true);
				break;
			default : 
				_popupInt[index].FindChild("popup_item").GetChild(0).FindChild("txt").FindChild("en").GetComponent<TextMesh>().color = _colorOfString;
				_popupInt[index].FindChild("popup_item").GetChild(0).FindChild("txt").FindChild("en").gameObject.SetActive(true);
				_popupInt[index].FindChild("popup_item").GetChild(0).FindChild("txt").FindChild("zh_TW").gameObject.SetActive(false);
				break;
			}
			
			_popupInt[index].FindChild("popup_item").gameObject.SetActive(true);
			StartCoroutine(ArrowAnim(_popupInt[index], timeLimit));
		}
	}
	
	/// <summary>
	/// Object popups keep their own content; only the language child and its "popup_txt" parent are
	/// turned on before the wobble starts.
	/// </summary>
	public void ObjectPopUp(int index, float timeLimit)
	{
		_popupObject[index].gameObject.SetActive(true);
		SystemLanguage sl = Application.systemLanguage;
		switch ( sl ) {
			
		case SystemLanguage.Chinese:
			_popupObject[index].FindChild("popup_txt").FindChild("en").gameObject.SetActive(false);
			_popupObject[index].FindChild("popup_txt").FindChild("zh_TW").gameObject.SetActive(true);
			break;
		default : 
			_popupObject[index].FindChild("popup_txt").FindChild("en").gameObject.SetActive(true);
			_popupObject[index].FindChild("popup_txt").FindChild("zh_TW").gameObject.SetActive(false);
			break;
		}
		_popupObject[index].FindChild("popup_txt").gameObject.SetActive(true);
		StartCoroutine(ArrowAnim(_popupObject[index], timeLimit));
		
	}
	
	/// <summary>
	/// Rocks the transform between z-5 and z+5 degrees around its starting angles, in 4
	/// back-and-forth swings. Each half swing lasts timeLimit/8, so the whole wobble takes
	/// timeLimit. For example, timeLimit 2 gives 0.25 s halves.
	/// </summary>
	public IEnumerator ArrowAnim(Transform transform, float timeLimit){
		Vector3 OriginEulerAngles = transform.localEulerAngles;
		for(int i=0; i<4; i++){
			float time = 0;
			while(time < timeLimit/8)
			{
				transform.localEulerAngles = Vector3.Lerp(new Vector3(OriginEulerAngles.x, OriginEulerAngles.y, OriginEulerAngles.z - 5), 
				                                          new Vector3(OriginEulerAngles.x, OriginEulerAngles.y, OriginEulerAngles.z + 5), time/(timeLimit/8));
				// Waits one frame before advancing time, so the first frame of each half starts
				// exactly at the start angle.
				yield return 0;
				time += Time.deltaTime;
			}
			time = 0;
			while(time < timeLimit/8)
			{
				transform.localEulerAngles = Vector3.Lerp(new Vector3(OriginEulerAngles.x, OriginEulerAngles.y, OriginEulerAngles.z + 5), 
				                                          new Vector3(OriginEulerAngles.x, OriginEulerAngles.y, OriginEulerAngles.z - 5), time/(timeLimit/8));
				yield return 0;
				time += Time.deltaTime;
			}
		}
		// Resets the slot for reuse: it restores the angle, hides the popup, re-enables the text
		// that ItemPopUp turned off, and destroys any item copy.
		transform.localEulerAngles = OriginEulerAngles;
		transform.gameObject.SetActive(false);
		transform.FindChild("popup_txt").gameObject.SetActive(true);
		if (transform.FindChild("popup_item").childCount != 0) {
			Destroy(transform.FindChild("popup_item").GetChild(0).gameObject);
		}
	}
	#endregion
	
	#region flip light functions 
	/// <summary>
	/// Lights one, two and three each show alone for 0.1 s, then all stay dark for 0.4 s, so one
	/// cycle lasts about 0.7 s. Every wait checks _flipLightEnd each frame and turns all lights off
	/// before stopping.
	/// </summary>
	public IEnumerator FlipLight()
	{
		_flipLightOne.gameObject.SetActive(true);
		_flipLightTwo.gameObject.SetActive(false);
		_flipLightThree.gameObject.SetActive(false);
		
		float time = 0;
		
		while(time < 0.1f)
		{
			if(_flipLightEnd)
			{
				_flipLightOne.gameObject.SetActive(false);
				_flipLightTwo.gameObject.SetActive(false);
				_flipLightThree.gameObject.SetActive(false);
				yield break;
			}
			yield return 0;
			time += Time.deltaTime;
		}
		
		_flipLightOne.gameObject.SetActive(false);
		_flipLightTwo.gameObject.SetActive(true);
		_flipLightThree.gameObject.SetActive(false);

		time = 0;
		while(time < 0.1f)
		{
			if(_flipLightEnd)
			{
				_flipLightOne.gameObject.SetActive(false);
				_flipLightTwo.gameObject.SetActive(false);
				_flipLightThree.gameObject.SetActive(false);
				yield break;
			}
			yield return 0;
			time += Time.deltaTime;
		}
		
		_flipLightOne.gameObject.SetActive(false);
		_flipLightTwo.gameObject.SetActive(false);
		_flipLightThree.gameObject.SetActive(true);
		
		time = 0;
		while(time < 0.1f)
		{
			if(_flipLightEnd)
			{
				_flipLightOne.gameObject.SetActive(false);
				_flipLightTwo.gameObject.SetActive(false);
				_flipLightThree.gameObject.SetActive(false);
				yield break;
			}
			yield return 0;
			time += Time.deltaTime;
		}
		
		_flipLightOne.gameObject.SetActive(false);
		_flipLightTwo.gameObject.SetActive(false);
		_flipLightThree.gameObject.SetActive(false);
		
		time = 0;
		while(time < 0.4f)
		{
			if(_flipLightEnd)
			{
				_flipLightOne.gameObject.SetActive(false);
				_flipLightTwo.gameObject.SetActive(false);
				_flipLightThree.gameObject.SetActive(false);
				yield break;
			}
			yield return 0;
			time += Time.deltaTime;
		}

		// The next cycle is started by name rather than by looping, which lets
		// StopCoroutine("FlipLight") in FlipLightOn stop the chain.
		StartCoroutine("FlipLight");
	}
	#endregion

	/// <summary>
	/// Runs three phases of timeLimit seconds each: the hand fades in, the centre pivot rotates
	/// from origin to end degrees on z, and the hand fades out. The HandClockwise and
	/// HandAntiClockwise calls pass 1, so the whole gesture takes 3 s.
	/// </summary>
	public IEnumerator TouchHandRotating(bool pointInner, float origin, float end, float timeLimit)
	{
		Vector3 HandLocalScale = _touchHandTransform.localScale;
		// Negating both x and y mirrors the hand through its centre, which looks the same as a
		// 180-degree turn, so the pointInner argument decides which way it faces.
		if (pointInner) {
			_touchHandTransform.localScale = new Vector3(Mathf.Abs(HandLocalScale.x), 
			                                         Mathf.Abs(HandLocalScale.y),
			                                         1);
		} else {
			_touchHandTransform.localScale = new Vector3(Mathf.Abs(HandLocalScale.x)*-1, 
			                                  Mathf.Abs(HandLocalScale.y)*-1,
			                                         1);
		}
		_touchHandCenterTransform.localEulerAngles = new Vector3(0, 0, origin);

		float time = 0;
		while(time < timeLimit){
			// Only alpha changes, from 0 to 1, and the colour stays white. This writes to the
			// renderer's material, so the hand must have a renderer.
			_touchHandTransform.renderer.material.color = Color.Lerp(new Color(Color.white.r, Color.white.g, Color.white.b, 0), new Color(Color.white.r, Color.white.g, Color.white.b, 1), time/timeLimit);
			yield return 0;
			time += Time.deltaTime;
		}

		time = 0;
		while(time < timeLimit){
			_touchHandCenterTransform.localEulerAngles = Vector3.Lerp(new Vector3(0, 0, origin), new Vector3(0, 0, end), time/timeLimit);
			yield return 0;
			time += Time.deltaTime;
		}
		
		time = 0;
		while(time < timeLimit){
			_touchHandTransform.renderer.material.color = Color.Lerp(new Color(Color.white.r, Color.white.g, Color.white.b, 1), new Color(Color.white.r, Color.white.g, Color.white.b, 0), time/timeLimit);
			yield return 0;
			time += Time.deltaTime;
		}
		// Forces alpha to exactly 0, because the loop exits on the last frame before time reaches
		// timeLimit.
		_touchHandTransform.renderer.material.color = new Color(Color.white.r, Color.white.g, Color.white.b, 0);
	}
	
	/// <summary>
	/// Scales the transform up to 1.5 times originScale and back, twice. Time advances at half
	/// speed, so each half takes 2*timeLimit. For example, timeLimit 1 gives 2 s up and 2 s down,
	/// or 8 s in all.
	/// </summary>
	public IEnumerator Indicating(Transform transform, Vector3 originScale, float timeLimit)
	{
		Vector3 endScale = originScale * 1.5f;
		int numOfTime = 2;
		
		for(int i=0;i<numOfTime;i++)
		{
			float time = 0;
			while(time < timeLimit){
				transform.localScale = Vector3.Lerp(originScale, endScale, time*1/timeLimit);
				// The check comes after the scale is set, so a stop request restores originScale
				// on the same frame.
				if(_indicatingStop) {
					transform.localScale = originScale;
					yield break;
				}
				
				yield return 0;
				time+=Time.deltaTime/2;
			}
			
			time = 0;
			while(time < timeLimit){
				transform.localScale = Vector3.Lerp(endScale, originScale, time*1/timeLimit);
				if(_indicatingStop) {
					transform.localScale = originScale;
					yield break;
				}
				yield return 0;
				time+=Time.deltaTime/2;
			}
		}
	}
	
	#region PUBLIC FUNCTIONS

	public void SetIndicatingStop()
	{
		_indicatingStop = true;
	}
	
	public void FlipLightOn()
	{
		_flipLightEnd = false;
		// Stopping by name first keeps only one flip chain running when FlipLightOn is called
		// twice in a row.
		StopCoroutine("FlipLight");
		StartCoroutine("FlipLight");
	}
	
	public void FlipLightOff()
	{
		_flipLightEnd = true;
	}
	
	/// <summary>
	/// Clears the stop flag before starting, because SetIndicatingStop leaves it set. A stop
	/// request therefore also ends every pulse already running.
	/// </summary>
	public void IndicatingStart(Transform transform, Vector3 scale, float timeLimit)
	{
		_indicatingStop = false;
		StartCoroutine(Indicating(transform, scale, timeLimit));
	}

	#region Clockwise
	/// <summary>
	/// Upper turns the hand from 45 to 0 degrees; otherwise it turns from 225 to 180 degrees, the
	/// same 45-degree sweep on the opposite side.
	/// </summary>
	public void HandClockwise(bool upper) {
		if (upper) {
			StartCoroutine(TouchHandRotating(false, 45, 0, 1));
		} else {
			StartCoroutine(TouchHandRotating(false, 225, 180, 1));
		}
	}

	/// <summary>
	/// This is the mirror of HandClockwise: 0 to 45 degrees on the upper side, and 180 to 225
	/// degrees on the lower side.
	/// </summary>
	public void HandAntiClockwise(bool upper) {
		if (upper) {
			StartCoroutine(TouchHandRotating(false, 0, 45, 1));
		} else {
			StartCoroutine(TouchHandRotating(false, 180, 225, 1));
		}
	}
	#endregion
	
	public void TutorialEndPlaneOn(bool on)
	{
		if (on) {
			_tutorialEndPlane.gameObject.SetActive(true);
			_tutorialEndText.gameObject.SetActive(true);
		} else {	
			_tutorialEndPlane.gameObject.SetActive(false);
			_tutorialEndText.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// The end plane is reused as the backdrop for the start text as well, so turning this off also
	/// hides the plane used by the end screen.
	/// </summary>
	public void TutorialStartPlaneOn(bool on)
	{
		if (on) {
			_tutorialEndPlane.gameObject.SetActive(true);
			_tutorialStartText.gameObject.SetActive(true);
		} else {	
			_tutorialEndPlane.gameObject.SetActive(false);
			_tutorialStartText.gameObject.SetActive(false);
		}
	}
	
	public void BattleTutorialStartPlaneOn(bool on)
	{
		if (on) {
			_tutorialEndPlane.gameObject.SetActive(true);
			_battleTutorialStartText.gameObject.SetActive(true);
		} else {	
			_tutorialEndPlane.gameObject.SetActive(false);
			_battleTutorialStartText.gameObject.SetActive(false);
		}
	}
	
	#endregion
}
