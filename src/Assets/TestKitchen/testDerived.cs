using UnityEngine;

//code for the derived class
public class testDerived : testBase
{
	
	/// <summary>
	/// Inherits Update, so this message is logged every frame.
	/// </summary>
	public override void shoot(){
		Debug.Log ("Boom HeadShot");
	}
}
