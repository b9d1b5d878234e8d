/*
 * Uploads saved feedback items in a BackgroundWorker loop. Each pass takes the FeedbackItem lock,
 * reads the saved items and checks the server version. It then posts the items as one JSON array
 * and clears them only when the server answers "s". Between passes it sleeps in 100 ms slices, so
 * a stop is noticed within about 100 ms. RestartAutoUpload uses the worker that StartAutoUpload
 * creates, so Start must be called first.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Threading;

using UnityEngine;
using VelveNo.Curious.Utils;

namespace VelveNo.Curious.Service
{
	/// <summary>
	/// Auto upload: a BackgroundWorker that sends the saved feedback items to the server, clears them once
	/// accepted, sleeps <c>period</c> ms and runs again, until stopped.
	/// </summary>
	public class GameService : BgPersistanceMgr
	{
		private BackgroundWorker bgAutoUploadMgr;
		private int period;
		private volatile bool stopped;

		public GameService(int period)
		{
			this.period = period;
			serverAddress = AppManagerBase.Current != null ? AppManagerBase.Current.ServerAddress : null;
		}

		public void StartAutoUpload()
		{
			Debug.Log("GameService.StartAutoUpload");
			stopped = false;
			bgAutoUploadMgr = new BackgroundWorker();
			bgAutoUploadMgr.DoWork += new DoWorkEventHandler(bgWorker_autoUpload);
			bgAutoUploadMgr.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgWorker_autoUploadCompleted);
			bgAutoUploadMgr.RunWorkerAsync();
		}

		public void RestartAutoUpload()
		{
			Debug.Log("GameService.RestartAutoUpload");
			stopped = false;
			if (!bgAutoUploadMgr.IsBusy)
				bgAutoUploadMgr.RunWorkerAsync();
		}

		public void StopAutoUpload()
		{
			Debug.Log("GameService.StopAutoUpload");
			stopped = true;
		}

		// a restart that came while the last run was ending
		private void bgWorker_autoUploadCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (!stopped && !bgAutoUploadMgr.IsBusy)
				bgAutoUploadMgr.RunWorkerAsync();
		}

		private void bgWorker_autoUpload(object sender, DoWorkEventArgs e)
		{
			while (!stopped)
			{
				UploadFeedback();
				// The sleep is rounded up to the next 100 ms. For example, a period of 250 sleeps
				// at 0, 100 and 200, for 300 ms in all.
				for (int slept = 0; slept < period && !stopped; slept += 100)
					Thread.Sleep(100);
			}
		}

		private void UploadFeedback()
		{
			// This is the same lock Feedback.ImportantEvent takes. An item cannot be saved between
			// the read and the clear, but ImportantEvent waits while the network calls run.
			lock (typeof(FeedbackItem))
			{
				Serializer ser = new Serializer();
				FeedbackItem[] feedback = ser.DeserializeFeedback();
				if (feedback == null || feedback.Length == 0) return;
				// If the server gives no version, the items stay saved for the next pass.
				if (!getVersion()) return;

				StringBuilder json = new StringBuilder("[");
				for (int i = 0; i < feedback.Length; i++)
					json.Append(i == 0 ? "" : ",").Append(feedback[i].ToJSON());
				json.Append("]");
				string result = Upload("SFB" + at + "FB" + at + json);
				// Any other answer keeps the items, including the empty string Upload returns on
				// failure.
				if (result == "s")
				{
					ser.SerializeFeedback(new FeedbackItem[0]);
					Debug.Log("GameService: " + feedback.Length + " feedback item(s) uploaded");
				}
			}
		}
	}
}
