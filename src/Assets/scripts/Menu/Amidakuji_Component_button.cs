using UnityEngine;

/// <summary>
/// A menu button: a tap on its collider broadcasts its handler through Messenger (Nav_PauseMenu).
/// </summary>
public class Amidakuji_Component_button : MonoBehaviour
{
	public string handler;

	public void Tap()
	{
		Debug.Log("Amidakuji_Component_button.Tap(): " + handler);
		Messenger.Broadcast(handler);
	}
}
