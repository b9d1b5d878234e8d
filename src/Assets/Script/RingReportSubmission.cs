/*
 * Runs a report form that is shown through its own camera. While that camera is enabled, OnGUI
 * draws text areas over seven world-space quads and writes whatever is typed back into the string
 * fields. Update turns the end of the first touch into a raycast that can hit the submit button,
 * the cancel button, the full-screen escape quad or one of two gender quads. PushProfile fills the
 * fields from a profile beforehand. Submit hands all eight strings to the RingReport. Submit and
 * cancel both switch the camera off through SetCameraOn, and cancel also blanks every field and
 * unhighlights both gender quads.
 */
using UnityEngine;
using System;
using TALVEFEN.Ring;
using VelveNo.Curious.Helper;

public class RingReportSubmission : MonoBehaviour {
	
	public RingAppManager	_appMgr;
	
	public Camera			_submissionCamera;
	/// <summary>
	/// Set in Start to twice the world point at the screen's top-right corner, and used as the
	/// escape quad's scale.
	/// </summary>
	public Vector3			_screenWorldScale;
	
	public RingReport		_report;
	
	public Transform		_firstNameQuad;
	public Transform		_lastNameQuad;
	public Transform		_dobYearQuad;
	public Transform		_dobMonthQuad;
	public Transform		_dobDayQuad;
	public Transform		_genderMQuad;
	public Transform		_genderFQuad;
	public Material			_genderUnselectMaterial;
	public Material			_genderSelectMaterial;
	public Transform		_employerRefQuad;
	public Transform		_commentQuad;
	
	public string			_firstNameStr;
	public string			_lastNameStr;
	public string			_dobYearStr;
	public string			_dobMonthStr;
	public string			_dobDayStr;
	public string			_gender;
	public string			_employerRefStr;
	public string			_commentStr;
			
	public Transform		_submitBtn;
	public Transform		_cancelBtn;
	public Transform		_escapeSpace;
			
	/// <summary>
	/// Matches the submission camera's enabled state only when it is changed through SetCameraOn;
	/// the property setter changes the flag alone.
	/// </summary>
	public bool				_onSubmission		= false;
	public bool OnSubmission{
		get{return _onSubmission;}
		set{_onSubmission = value;}
	}
	
	// Use this for initialization
	void Start () {
		_appMgr = RingAppManager.Instance;
		
		// The top-right screen corner is converted to world space and then doubled in x and y,
		// with z forced to 1. For a camera centred on the origin the escape quad then spans the
		// whole view, so a tap anywhere off the form hits it. A corner at (5, 3) gives a scale of
		// (10, 6, 1).
		_screenWorldScale = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width,Screen.height));
		_screenWorldScale = new Vector3(_screenWorldScale.x * 2f, _screenWorldScale.y * 2f, 1);
		_escapeSpace.localScale = _screenWorldScale;
		
	}
	
	// Update is called once per frame
	void Update () {
		// if disable then return
		if(!_submissionCamera.enabled) return;
		// Input is read only while the submission camera is enabled, which is the same switch that
		// SetCameraOn flips.
		PhoneInputUpdate();
	}
	
	void PhoneInputUpdate(){
		if(Input.touchCount>0){
			// Acts only when the first touch is released, so a drag or hold does nothing until the
			// finger lifts, and other touches are ignored.
			if(Input.GetTouch(0).phase == TouchPhase.Ended) StartInput(Input.GetTouch(0).position);
		}
	}
	
	void EditorInputUpdate(){
		if(Input.GetMouseButtonUp(0)) StartInput(Input.mousePosition);
	}
	
	void StartInput(Vector3 inputPos){
		Ray inputRay = _submissionCamera.ScreenPointToRay(inputPos);
		RaycastHit hit;
		
		// The ray from the submission camera reaches 20 units; a miss, or a hit on any other
		// collider, changes nothing. Transforms are compared by reference, so the collider must
		// sit on the button or quad transform itself.
		if(Physics.Raycast(inputRay, out hit, 20f)){
			
			Transform inputTransform = hit.collider.transform;
			if(inputTransform == _submitBtn){
				// Submit reads the current strings before the camera goes off. The fields are not
				// cleared here, so reopening shows the same values unless PushProfile or cancel
				// resets them.
				Submit();
				SetCameraOn(false);
			}else if(inputTransform == _escapeSpace || inputTransform == _cancelBtn){
				// inactive input box and camera, set all string to empty
				SetCameraOn(false);
				
				// Every field, gender included, is emptied so the next opening starts blank unless
				// PushProfile refills it.
				_firstNameStr = string.Empty;
				_lastNameStr = string.Empty;
				_dobYearStr = string.Empty;
				_dobMonthStr = string.Empty;
				_dobDayStr = string.Empty;
				_gender = string.Empty;
				_employerRefStr = string.Empty;
				_commentStr = string.Empty;
				
				_genderMQuad.renderer.material = _genderUnselectMaterial;
				_genderFQuad.renderer.material = _genderUnselectMaterial;
			}else if(inputTransform == _genderMQuad){
				// Selecting one gender quad always gives the other the unselected material, so at
				// most one quad is highlighted.
				_gender = "M";
				_genderMQuad.renderer.material = _genderSelectMaterial;
				_genderFQuad.renderer.material = _genderUnselectMaterial;
				
			}else if(inputTransform == _genderFQuad){
				_gender = "F";
				_genderFQuad.renderer.material = _genderSelectMaterial;
				_genderMQuad.renderer.material = _genderUnselectMaterial;
			}
			
		}
		
	}
	
	public void PushProfile(RingUserProfile profile){
		
		// Null or empty names become string.Empty so the text areas get an empty string rather
		// than null.
		_firstNameStr 	= string.IsNullOrEmpty(profile.FirstName) ? string.Empty : profile.FirstName;
		_lastNameStr 	= string.IsNullOrEmpty(profile.LastName) ? string.Empty : profile.LastName;
		
		if(!string.IsNullOrEmpty(profile.DateOfBirth)){
			// DateOfBirth is read as year, month and day separated by '-'. For example
			// "1990-04-07" gives "1990", "04" and "07". A part that is empty stays empty.
			string[] dobData = profile.DateOfBirth.Split(new char[]{'-'});
		
			_dobYearStr 		= string.IsNullOrEmpty(dobData[0]) ? string.Empty : dobData[0];
			_dobMonthStr 		= string.IsNullOrEmpty(dobData[1]) ? string.Empty : dobData[1];
			_dobDayStr 			= string.IsNullOrEmpty(dobData[2]) ? string.Empty : dobData[2];
		}else{
			_dobYearStr = string.Empty;
			_dobMonthStr = string.Empty;
			_dobDayStr = string.Empty;
		}
		
		// Gender is copied as it is. Only exactly "M" or "F" highlights a quad; any other value,
		// null included, leaves both quads unselected.
		_gender				= profile.Gender;
		
		if(_gender == "M"){
			_genderMQuad.renderer.material = _genderSelectMaterial;
			_genderFQuad.renderer.material = _genderUnselectMaterial;
		}else if(_gender == "F"){
			_genderFQuad.renderer.material = _genderSelectMaterial;
			_genderMQuad.renderer.material = _genderUnselectMaterial;
		}else{
			_genderMQuad.renderer.material = _genderUnselectMaterial;
			_genderFQuad.renderer.material = _genderUnselectMaterial;
		}
	}
	
	public void Submit(){
		_report.Submit(_firstNameStr, _lastNameStr, _dobYearStr,_dobMonthStr, _dobDayStr, _gender, _employerRefStr, _commentStr);
	}
	
	void OnGUI(){
		if(!_submissionCamera.enabled) return;
		
		// The style is rebuilt on every OnGUI call from the skin's label style, with 30-point
		// black text.
		GUIStyle inputTextStyle	= new GUIStyle(GUI.skin.label);
		inputTextStyle.fontSize = 30;
		inputTextStyle.normal.textColor = Color.black;
		
		// Each text area is placed over the screen rectangle that CameraHelper computes from a
		// quad as seen by the submission camera, so the fields follow the 3D layout.
		Rect firstNameRect 	= CameraHelper.TransformBoundsToScreenRect(_submissionCamera, _firstNameQuad);
		Rect lastNameRect 	= CameraHelper.TransformBoundsToScreenRect(_submissionCamera, _lastNameQuad);
		Rect dobYearRect 	= CameraHelper.TransformBoundsToScreenRect(_submissionCamera, _dobYearQuad);
		Rect dobMonthRect 	= CameraHelper.TransformBoundsToScreenRect(_submissionCamera, _dobMonthQuad);
		Rect dobDayRect 	= CameraHelper.TransformBoundsToScreenRect(_submissionCamera, _dobDayQuad);
		Rect employRefRect 	= CameraHelper.TransformBoundsToScreenRect(_submissionCamera, _employerRefQuad);
		Rect commentRect 	= CameraHelper.TransformBoundsToScreenRect(_submissionCamera, _commentQuad);
		
		// GUI.TextArea returns the edited text, so assigning it back is what stores each keystroke
		// for Submit. Gender has no text area and is set only by tapping its quads.
		_firstNameStr 		= GUI.TextArea(firstNameRect, _firstNameStr, inputTextStyle);
		_lastNameStr 		= GUI.TextArea(lastNameRect, _lastNameStr, inputTextStyle);
		_dobYearStr 		= GUI.TextArea(dobYearRect, _dobYearStr, inputTextStyle);
		_dobMonthStr 		= GUI.TextArea(dobMonthRect, _dobMonthStr, inputTextStyle);
		_dobDayStr 			= GUI.TextArea(dobDayRect, _dobDayStr, inputTextStyle);
		_employerRefStr 	= GUI.TextArea(employRefRect, _employerRefStr, inputTextStyle);
		_commentStr 		= GUI.TextArea(commentRect, _commentStr, inputTextStyle);
	}
	
	/// <summary>
	/// Keeps the flag and the camera in step; Update and OnGUI both do nothing while the camera is
	/// off.
	/// </summary>
	public void SetCameraOn(bool on){
		_onSubmission = on;
		_submissionCamera.enabled = on;
	}
}
