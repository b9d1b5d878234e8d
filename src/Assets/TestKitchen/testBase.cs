using UnityEngine;

//code for the base class
public class testBase : MonoBehaviour{

	public virtual void shoot(){
		Debug.Log ("Pew Pew");
	}
	
	/// <summary>
	/// Calls the virtual shoot every frame, so a subclass's override runs here instead.
	/// </summary>
	public void Update(){
		shoot();
	}

}
