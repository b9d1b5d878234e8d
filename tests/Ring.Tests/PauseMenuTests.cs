using System.Linq;
using TALVEFEN.Ring;
using UnityEngine;
using VelveNo.Curious.Ring;
using Xunit;

namespace Ring.Tests
{
	/// <summary>The pause menu (RingMenu over Nav_PauseMenu) through the example's ring scene.</summary>
	public class PauseMenuTests
	{

		static NumberRing StartSavedGame()
		{
			TestScene.Reset();
			return TestScene.StartRing(p => TestScene.SavedBoard(p, new[] { 2, 0, 0, 0, 0, 0, 0, 0 }, new[] { 0, 2, 0, 0, 0, 0, 0, 0 }));
		}

		[Fact]
		public void MenuPausesAndASecondTapResumesWhereTheBoardWas()
		{
			NumberRing board = StartSavedGame();
			TestScene.Do("tap Menu");
			Assert.Equal(GameState.PAUSE, board._gameState);
			Assert.Equal(0f, Time.timeScale);
			Assert.True(AudioListener.pause);
			float[] rows = board._pauseMenu._verticalButtonsMain.Where(b => b.gameObject.activeSelf).Select(b => b.localPosition.y).ToArray();
			Assert.Equal(rows.Length, rows.Distinct().Count());	// no shown button lies over another
			TestScene.Do("turn cw");	// the paused board takes no move
			Assert.Equal(1, TestScene.Profile.RingStateCount);

			TestScene.Do("tap Menu");
			Assert.Equal(GameState.WAIT_FOR_INPUT, board._gameState);
			Assert.Equal(1f, Time.timeScale);
			Assert.False(AudioListener.pause);
			TestScene.Do("turn cw");
			Assert.Equal("4", TestScene.Profile.Score);
			Host.SendQuit();
		}

		[Fact]
		public void ADestroyedMenuHearsNoMoreEvents()
		{
			NumberRing board = StartSavedGame();
			Object.Destroy(board._pauseMenu.gameObject);
			Host.Step(1f / 30f);
			foreach (string e in new[] { "Battle", "Multiplayer", "MultiplayerOnline", "ShowTutorial", "EndTutorial", "NewGame" })
			{
				Messenger.Broadcast(e);
				Assert.Equal("Warning: Messenger: no listener for " + e, Debug.Lines.Last());
			}
			Host.SendQuit();
		}

		[Fact]
		public void ALimitedTimeGameFromTheMenuCountsDownAndEnds()
		{
			NumberRing board = StartSavedGame();
			TestScene.Do("tap Menu");
			TestScene.Do("tap NewGameMenu");
			TestScene.Do("tap LimitedTime_1");
			Assert.Equal(60f, board.PlayTimeLimit);
			Assert.Equal(GameState.WAIT_FOR_INPUT, board._gameState);
			Assert.Equal("00:59", board._timeLimitTxt.text);	// the clock runs from the new round on

			TestScene.Do("turn cw");
			TestScene.Do("wait 30");
			Assert.StartsWith("00:", board._timeLimitTxt.text);
			Assert.Equal(GameState.WAIT_FOR_INPUT, board._gameState);
			TestScene.Do("wait 35");
			Assert.Equal(GameState.REPORT, board._gameState);
			Assert.Equal(1, TestScene.Profile.PlayHistoryCount);
			Host.SendQuit();
		}

		[Fact]
		public void LeavingTheSettingsKeepsTheVolumesAndTheTurningRing()
		{
			NumberRing board = StartSavedGame();
			Assert.True(board.IsTurnExternal);
			TestScene.Do("tap Menu");
			TestScene.Do("tap ShowPauseSetting");
			TestScene.Do("drag SoundSlider 30");
			TestScene.Do("drag MusicSlider 80");
			TestScene.Do("tap TurnRing");
			TestScene.Do("tap Back");
			Assert.False(board.IsTurnExternal);
			Assert.Equal(0.3f, AudioListener.volume, 2);

			RingAppManager app = TestScene.Restart();
			Assert.Equal(0.3f, app.DataMgr.UserMaster.SoundVolume, 2);
			Assert.Equal(0.8f, app.DataMgr.UserMaster.MusicVolume, 2);
			Assert.False(app.SelectedUserProfile.TurnExternal);
			Host.SendQuit();
		}
	}
}
