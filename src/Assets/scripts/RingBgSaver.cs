/*
 * Runs a repeating background save. A BackgroundWorker sleeps for period milliseconds, then saves
 * the current user through the app manager's DataMgr while holding a lock, and its completion
 * handler starts the worker again. StartAutoSave must be called first, because it creates the
 * worker that the other methods use. StopAutoSave breaks the cycle by removing both handlers.
 */
using UnityEngine;
using System.ComponentModel;
using System.Threading;

public class RingBgSaver
{
	private RingAppManager _appMgr;
	private BackgroundWorker bgAutoSaveMgr;
	private int period;

	public RingBgSaver( int period )
	{
		this._appMgr = RingAppManager.Instance;
		this.period = period;
	}

	public void StartAutoSave()
	{
		this.bgAutoSaveMgr = new BackgroundWorker();
		bgAutoSaveMgr.WorkerSupportsCancellation = true;
		bgAutoSaveMgr.DoWork += new DoWorkEventHandler( bgWorker_autoSave );
		bgAutoSaveMgr.RunWorkerCompleted += new RunWorkerCompletedEventHandler( bgWorker_autoSaveCompleted );
		bgAutoSaveMgr.RunWorkerAsync();
	}

	public void RestartAutoSave()
	{
		Debug.Log( "RingBgSaver.RestartAutoSave" );
		bgAutoSaveMgr.DoWork += new DoWorkEventHandler( bgWorker_autoSave );
		bgAutoSaveMgr.RunWorkerCompleted += new RunWorkerCompletedEventHandler( bgWorker_autoSaveCompleted );
		if ( ! bgAutoSaveMgr.IsBusy )	// when it is completed and re-run including Cancel State
			bgAutoSaveMgr.RunWorkerAsync();
	}

	public void StopAutoSave()
	{
		Debug.Log( "RingBgSaver.StopAutoSave" );
		// Removing handlers with new delegate instances works because delegates compare equal by
		// target and method. Cancellation is only requested, and bgWorker_autoSave never checks
		// for it, so a sleep or save already running completes.
		bgAutoSaveMgr.DoWork -= ( new DoWorkEventHandler( bgWorker_autoSave ) );
		bgAutoSaveMgr.RunWorkerCompleted -= ( new RunWorkerCompletedEventHandler( bgWorker_autoSaveCompleted ) );
		bgAutoSaveMgr.CancelAsync();
	}

	private void bgWorker_autoSaveCompleted( object sender, RunWorkerCompletedEventArgs e )
	{
		if ( e.Error != null )
			Debug.LogError( "RingBgSaver.bgWorker_autoSaveCompleted: " + e.Error );
		// Restarting here is what makes the save periodic. Errors are logged and the cycle
		// continues.
		if ( ! bgAutoSaveMgr.IsBusy ) {
			bgAutoSaveMgr.RunWorkerAsync();
			Debug.Log( "Start Background auto save" );
		}
	}

	private void bgWorker_autoSave( object sender, DoWorkEventArgs e )
	{
		Debug.Log( "RingBgSaver.bgWorker_autoSave: Sleep " + period + "ms" );
		Thread.Sleep( period );	// on the worker's thread: the completion runs on the thread that started the save
		Debug.Log( "RingBgSaver.bgWorker_autoSave: start" );
		lock ( _appMgr ) {
			if ( this._appMgr.DataMgr != null )
				this._appMgr.DataMgr.SaveCompleteCurrentUser();
		}
		Debug.Log( "RingBgSaver.bgWorker_autoSave: Finish" );
	}
}
