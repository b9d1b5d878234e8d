using System;
using System.Linq;
using TALVEFEN.Ring;
using UnityEngine;
using Xunit;

namespace Ring.Tests
{
	/// <summary>Reports reaching the report server stand-in, started by the test on a free port.</summary>
	public class UploadTests
	{

		internal static int FreePort()
		{
			System.Net.Sockets.TcpListener l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			l.Start();
			int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		/// <summary>A game over against the given server address; the report opens and uploads.</summary>
		static RingPlayHistoryItemProxy GameOver(string serverAddress)
		{
			TestScene.Reset();
			Environment.SetEnvironmentVariable("RING_SERVER_ADDRESS", serverAddress);
			try
			{
				TestScene.StartRing(p => TestScene.SavedBoard(p,
					TestScene.FullOuter, TestScene.FullInner, "100"));
			}
			finally { Environment.SetEnvironmentVariable("RING_SERVER_ADDRESS", null); }
			TestScene.Do("flip up");
			TestScene.Do("wait 2");
			return (RingPlayHistoryItemProxy)TestScene.Profile.PlayHistory[0];
		}

		/// <summary>Runs frames until the condition holds (the uploads run on background workers).</summary>
		static bool Until(Func<bool> condition, int seconds = 10)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(seconds);
			while (!condition() && DateTime.UtcNow < end)
			{
				Host.Step(1f / 30f);
				System.Threading.Thread.Sleep(10);
			}
			return condition();
		}

		[Fact]
		public void AGamesReportReachesTheServerAndTheItemIsMarkedUploaded()
		{
			using (ReportServer server = new ReportServer(FreePort()))
			{
				RingPlayHistoryItemProxy item = GameOver(server.Address);
				Assert.True(Until(() => item.IsUploaded));
				Assert.True(TestScene.Profile.ProfileID > 0);
				ReportServer.StoredReport stored = server.Reports.Single();
				Assert.Equal(TestScene.Profile.ProfileID, stored.ProfileId);
				Assert.Equal(0, stored.ReportIndex);
				Assert.False(stored.IsSubmitted);
				Assert.Contains("\"score\":\"100\"", stored.Json);
				Assert.NotEqual("", SimpleJSON.JSON.Parse(stored.Json)["firstMoveTs"].Value);	// a new profile's first game has its first move's time
				Host.SendQuit();
			}
		}

		[Fact]
		public void ASubmissionFromTheFormIsMarkedSubmitted()
		{
			using (ReportServer server = new ReportServer(FreePort()))
			{
				RingPlayHistoryItemProxy item = GameOver(server.Address);
				Assert.True(Until(() => item.IsUploaded));
				TestScene.Do("tap submit");
				TestScene.Do("type 0 Ada");
				TestScene.Do("type 1 Lovelace");
				TestScene.Do("type 2 1815");
				TestScene.Do("type 3 12");
				TestScene.Do("type 4 10");
				TestScene.Do("type 5 EMP-7");
				TestScene.Do("type 6 said \"hi\" \\ bye");
				TestScene.Do("tap genderF");
				TestScene.Do("tap submitForm");
				Assert.Equal("Ada", TestScene.Profile.FirstName);
				Assert.Equal("1815-12-10", TestScene.Profile.DateOfBirth);
				Assert.Equal("F", TestScene.Profile.Gender);
				Assert.Equal("EMP-7", item.EmployerRefStr);

				Assert.True(Until(() => item.IsSubmitted && !item.IsSubmitting));
				Assert.True(server.Reports.Single().IsSubmitted);
				Assert.Equal("said \"hi\" \\ bye", SimpleJSON.JSON.Parse(server.Reports.Single().Json)["comment"].Value);
				TestScene.Do("wait 6");	// the report's check sees it and offers a resubmission
				Assert.Contains(Host.VisibleTexts(), t => t.Key == "Report/resubmit/label");
				Host.SendQuit();
			}
		}

		[Fact]
		public void WithNoServerTheItemStaysNotUploaded()
		{
			RingPlayHistoryItemProxy item = GameOver("http://127.0.0.1:" + FreePort());
			Assert.False(Until(() => item.IsUploaded, 3));
			Assert.Equal(-1, TestScene.Profile.ProfileID);
			Host.SendQuit();
		}
	}
}
