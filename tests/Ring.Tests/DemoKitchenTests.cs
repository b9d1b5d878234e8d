using System.IO;
using System.Linq;
using UnityEngine;
using VelveNo.Curious.Utils;
using Xunit;

namespace Ring.Tests
{
	/// <summary>The demo scene and a TestKitchen script, run as the example loads them.</summary>
	public class DemoKitchenTests
	{
		[Fact]
		public void TheDemosFeedbackIsSavedForUploadAndShareSendsTheTypedText()
		{
			TestScene.Reset();
			TestScene.Load("demo");
			DemoAppManager app = DemoAppManager.Instance;
			Debug.ClearLines();
			TestScene.Do("click hideBanner");	// before any pause or quit wrote test.xml
			TestScene.Do("click logout");
			Assert.DoesNotContain(Debug.Lines, l => l.StartsWith("Exception: "));
			Assert.Equal("input: logout", Host.VisibleTexts().Single(t => t.Key == "Demo/input").Value);

			TestScene.Do("type 0 my high score");
			TestScene.Do("click share");
			Assert.Equal("my high score", app._facebook.LastShareText);
			Assert.NotNull(app.Screenshot);
			Assert.Equal("input: share", Host.VisibleTexts().Single(t => t.Key == "Demo/input").Value);

			TestScene.Do("click feedback");
			Feedback feedback = GameObject.FindGameObjectWithTag("feedback").GetComponent<Feedback>();
			Assert.True(feedback.IsShown);
			Assert.Single(new Serializer().DeserializeFeedback());
			TestScene.Do("click showBanner");	// the tap that closes the prompt
			Assert.False(feedback.IsShown);

			int banners = AdsControl.Instance.BannerShown;
			TestScene.Do("click showBanner");
			Assert.Equal(banners + 1, AdsControl.Instance.BannerShown);
			Host.SendQuit();
			Assert.Contains("OnQuit", File.ReadAllText(Path.Combine(TestScene.DataPath, "test.xml")));
		}

		[Fact]
		public void GameServiceUploadsTheSavedFeedbackAndClearsIt()
		{
			using (ReportServer server = new ReportServer(UploadTests.FreePort()))
			{
				TestScene.Reset();
				new Serializer().SerializeFeedback(new[] { new FeedbackItem(), new FeedbackItem() });
				System.Environment.SetEnvironmentVariable("RING_SERVER_ADDRESS", server.Address);
				try { TestScene.Load("demo"); }
				finally { System.Environment.SetEnvironmentVariable("RING_SERVER_ADDRESS", null); }

				System.DateTime end = System.DateTime.UtcNow.AddSeconds(10);
				while (server.FeedbackCount < 2 && System.DateTime.UtcNow < end) System.Threading.Thread.Sleep(20);
				Assert.Equal(2, server.FeedbackCount);
				end = System.DateTime.UtcNow.AddSeconds(5);
				while (new Serializer().DeserializeFeedback().Length > 0 && System.DateTime.UtcNow < end) System.Threading.Thread.Sleep(20);
				Assert.Empty(new Serializer().DeserializeFeedback());
				Host.SendQuit();
			}
		}

		[Fact]
		public void TheKitchensTestWwwWritesThePageIntoTheDataFolder()
		{
			TestScene.Reset();
			string page = Path.Combine(Path.GetTempPath(), "ring-tests-page-" + System.Environment.ProcessId + ".txt");
			File.WriteAllText(page, "a page");
			TestScene.Load("kitchen", "TestWWW", "_url=file://" + page);
			TestScene.Do("wait 1");
			Assert.Equal("a page", File.ReadAllText(Path.Combine(TestScene.DataPath, "text.txt")));
			File.Delete(page);
			Host.SendQuit();
		}

		[Fact]
		public void TheKitchensTestJson1WritesItsJson()
		{
			TestScene.Reset();
			TestScene.Load("kitchen", "TestJSON1");
			Assert.Equal("{\"test1\":\"1\",\"test2Field\":{\"test2\":\"2\"}}", File.ReadAllText(Path.Combine(TestScene.DataPath, "testJSON.txt")));
			Host.SendQuit();
		}
	}
}
