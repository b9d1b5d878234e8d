using UnityEngine;
using VelveNo.Curious.Utils;

/// <summary>
/// The feedback prompt (object tagged "feedback"): an important event shows it and saves a FeedbackItem
/// for GameService to upload; the player's next tap closes it. The board waits while it is shown.
/// </summary>
public class Feedback : MonoBehaviour
{
	private bool _isShown;
	private int _shownFrame;

	public bool IsShown
	{
		get { return _isShown; }
	}

	public void ImportantEvent()
	{
		Debug.Log("Feedback.ImportantEvent()");
		lock (typeof(FeedbackItem))
		{
			Serializer ser = new Serializer();
			FeedbackItem[] saved = ser.DeserializeFeedback() ?? new FeedbackItem[0];
			FeedbackItem[] feedback = new FeedbackItem[saved.Length + 1];
			saved.CopyTo(feedback, 0);
			feedback[saved.Length] = new FeedbackItem();
			ser.SerializeFeedback(feedback);
		}
		_isShown = true;
		_shownFrame = Time.frameCount;
	}

	void Update()
	{
		if (_isShown && Time.frameCount > _shownFrame && Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended)
		{
			Debug.Log("Feedback closed");
			_isShown = false;
		}
	}
}
