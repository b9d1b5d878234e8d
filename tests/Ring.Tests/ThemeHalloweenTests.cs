using System;
using System.Linq;
using UnityEngine;
using VelveNo.Curious.Helper;
using VelveNo.Curious.Ring;
using Xunit;

namespace Ring.Tests
{
	public class ThemeHalloweenTests
	{
		static string LastTrigger(string path)
		{
			Animator a = Host.FindAll<Animator>().FirstOrDefault(x => Host.PathOf(x.transform) == path);
			return a == null || a.Triggers.Count == 0 ? null : a.Triggers.Last();
		}

		[Fact]
		public void TheHalloweenBoardAnimatesAMerge()
		{
			TestScene.Reset();
			RingBase board = TestScene.StartBoard("halloween", p => TestScene.SavedBoard(p, new[] { 2, 0, 0, 0, 0, 0, 0, 0 }, new[] { 0, 2, 0, 0, 0, 0, 0, 0 }));
			Assert.Equal("def_1", LastTrigger("HalloweenRing/ExternalRing/ExternalItems/item_0/img"));
			Assert.Equal("def_1", LastTrigger("HalloweenRing/InternalRing/InternalItems/item_1/img"));

			TestScene.Do("turn cw");
			Assert.Equal("4", RingAppManager.Instance.SelectedUserProfile.Score);
			// the outer 2 (item 0, turned onto column 1) eats the inner 2 and becomes a 4
			Assert.Equal("eat_2", LastTrigger("HalloweenRing/ExternalRing/ExternalItems/item_0/img"));
			Assert.Contains(Host.FindAll<Animator>().Where(a => Host.PathOf(a.transform).EndsWith("/anim/img")).SelectMany(a => a.Triggers), t => t == "scare_1");
			Host.SendQuit();
		}

		[Fact]
		public void AThemeItemAppearsAtItsOwnScale()
		{
			TestScene.Reset();
			Vector3 scale = Vector3.zero;
			NumberRing board = TestScene.StartRing(p =>
			{
				ThemeDefinition theme = Scenes.Board.GetComponent<ThemeSelector>()._themes[0];	// today's theme from now on
				theme._periodStartMMDD = DateTime.Today.AddDays(-1).ToString("MMdd");
				theme._periodEndMMDD = DateTime.Today.AddDays(1).ToString("MMdd");
				scale = theme._themeParentTransform.GetChild(theme._themeParentTransform.childCount - 1).localScale;
			});
			TestScene.Do("wait 1");
			Transform decoration = board.ThemeItems.Last();	// the board shows it from the start
			Assert.True(decoration.gameObject.activeSelf);
			Assert.Equal(scale, decoration.localScale);
			Host.SendQuit();
		}

		[Fact]
		public void DateRangesIncludeTheirEndsAndMayWrapTheYearEnd()
		{
			Assert.True(TimeHelper.IsDateInRange(new DateTime(2026, 8, 21), "0821", "0929"));
			Assert.True(TimeHelper.IsDateInRange(new DateTime(2026, 9, 29), "0821", "0929"));
			Assert.False(TimeHelper.IsDateInRange(new DateTime(2026, 9, 30), "0821", "0929"));
			Assert.True(TimeHelper.IsDateInRange(new DateTime(2026, 12, 31), "1201", "0106"));
			Assert.True(TimeHelper.IsDateInRange(new DateTime(2027, 1, 6), "1201", "0106"));
			Assert.False(TimeHelper.IsDateInRange(new DateTime(2027, 1, 7), "1201", "0106"));
		}

		static ThemeDefinition Theme(string name, DateTime from, DateTime to)
		{
			Transform items = new GameObject(name).transform;
			for (int i = 0; i < 6; i++) new GameObject(name + i).transform.SetParent(items);
			return new ThemeDefinition { _name = name, _isEnabled = true, _periodStartMMDD = from.ToString("MMdd"), _periodEndMMDD = to.ToString("MMdd"),
				_themeAudioClip = new AudioClip { name = name }, _themeParentTransform = items };
		}

		[Fact]
		public void TheThemeSelectorPicksTheThemeOfTodayElseTheDefaultMusic()
		{
			TestScene.Reset();
			NumberRing board = new GameObject("board").AddComponent<NumberRing>();
			board.enabled = false;
			ThemeSelector selector = board.gameObject.AddComponent<ThemeSelector>();
			selector._gameboard = board;
			selector._defaultAudioClip = new AudioClip { name = "default" };
			DateTime today = DateTime.Today;
			selector._themes = new[] { Theme("past", today.AddDays(-20), today.AddDays(-10)), Theme("now", today.AddDays(-1), today.AddDays(1)) };
			Host.Step(1f / 30f);
			Assert.Equal("now", board.audio.clip.name);
			Assert.Equal(6, board.ThemeItems.Length);
			Assert.True(board.audio.isPlaying);

			TestScene.Reset();
			board = new GameObject("board").AddComponent<NumberRing>();
			board.enabled = false;
			selector = board.gameObject.AddComponent<ThemeSelector>();
			selector._gameboard = board;
			selector._defaultAudioClip = new AudioClip { name = "default" };
			selector._themes = new[] { Theme("past", today.AddDays(-20), today.AddDays(-10)) };
			Host.Step(1f / 30f);
			Assert.Equal("default", board.audio.clip.name);
			Assert.Null(board.ThemeItems);
		}
	}
}
