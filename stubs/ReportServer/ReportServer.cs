// Stand-in for the game's report server (a server that cannot be had here): a small working HTTP server
// on 127.0.0.1 that speaks the protocol the game's uploader (BgPersistanceMgr, BgRingReportDataUploadMgr)
// implies. GET /version answers its version; POST /upload takes "COMMAND@TABLE@json":
//   SRPF@RPF@profile  -> a profile id per installation guid; with "request":"1" the answer is "<id>,1",
//                        with "request":"2" it is "rs", otherwise the bare id.
//   SRRWS@RRWS@report -> the report is stored per profile id and report index (its submitted flag kept): "s".
//   SFB@FB@[items]    -> the feedback items are stored: "s".
// GET /list answers what it holds, as JSON. Usage: dotnet run --project stubs/ReportServer -- [port]
// (port: argument, else setting RING_SERVER_PORT, else 8085).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

public class ReportServer : IDisposable
{
	public class StoredReport
	{
		public int ProfileId { get; set; }
		public int ReportIndex { get; set; }
		public bool IsSubmitted { get; set; }
		public int Uploads { get; set; }
		public string Json { get; set; }
	}

	readonly HttpListener _listener = new HttpListener();
	readonly Dictionary<string, int> _profileIds = new Dictionary<string, int>();
	readonly Dictionary<string, StoredReport> _reports = new Dictionary<string, StoredReport>();
	readonly List<string> _feedback = new List<string>();
	readonly Thread _thread;

	public int Port { get; private set; }
	public string Address { get { return "http://127.0.0.1:" + Port; } }

	public ReportServer(int port)
	{
		Port = port;
		_listener.Prefixes.Add(Address + "/");
		_listener.Start();
		_thread = new Thread(Serve) { IsBackground = true, Name = "ReportServer" };
		_thread.Start();
	}

	public static int Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : int.Parse(Environment.GetEnvironmentVariable("RING_SERVER_PORT") ?? "8085");
		using (ReportServer server = new ReportServer(port))
		{
			Console.WriteLine("report server on " + server.Address + " (GET /list shows what it holds); Enter stops it");
			Console.ReadLine();
		}
		return 0;
	}

	/// <summary>The stored reports, in profile and index order.</summary>
	public List<StoredReport> Reports
	{
		get { lock (_reports) return _reports.Values.OrderBy(r => r.ProfileId).ThenBy(r => r.ReportIndex).ToList(); }
	}

	public int FeedbackCount { get { lock (_feedback) return _feedback.Count; } }

	void Serve()
	{
		while (_listener.IsListening)
		{
			HttpListenerContext context;
			try { context = _listener.GetContext(); }
			catch (Exception) { return; }
			string answer;
			int status = 200;
			try
			{
				string path = context.Request.Url.AbsolutePath.TrimEnd('/');
				if (path.EndsWith("/version")) answer = "1";
				else if (path.EndsWith("/list")) answer = List();
				else if (path.EndsWith("/upload") && context.Request.HttpMethod == "POST")
				{
					using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
						answer = Upload(reader.ReadToEnd());
				}
				else { status = 404; answer = "not found"; }
			}
			catch (Exception e) { status = 400; answer = "error: " + e.Message; }
			byte[] bytes = Encoding.UTF8.GetBytes(answer);
			context.Response.StatusCode = status;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	string Upload(string body)
	{
		string[] parts = body.Split(new[] { '@' }, 3);
		if (parts.Length != 3) return "error: command@table@data expected";
		switch (parts[0])
		{
			case "SRPF": return Profile(JsonNode.Parse(parts[2]));
			case "SRRWS": return Report(parts[2]);
			case "SFB": lock (_feedback) _feedback.AddRange(JsonNode.Parse(parts[2]).AsArray().Select(n => n.ToJsonString())); return "s";
		}
		return "error: unknown command " + parts[0];
	}

	string Profile(JsonNode profile)
	{
		string guid = Str(profile["guid"]);
		if (string.IsNullOrEmpty(guid)) return "error: no guid";
		int id;
		lock (_profileIds)
			if (!_profileIds.TryGetValue(guid, out id)) _profileIds[guid] = id = _profileIds.Count + 1;
		string request = Str(profile["request"]);
		if (request == "1") return id + ",1";
		if (request == "2") return "rs";
		return id.ToString();
	}

	string Report(string json)
	{
		JsonNode report = JsonNode.Parse(json);
		int profileId = int.Parse(Str(report["profileID"]));
		int index = int.Parse(Str(report["reportInternalIndex"]));
		bool submitted = Str(report["isSubmitted"]) == "true";
		lock (_reports)
		{
			StoredReport stored;
			string key = profileId + "/" + index;
			if (!_reports.TryGetValue(key, out stored)) _reports[key] = stored = new StoredReport { ProfileId = profileId, ReportIndex = index };
			stored.Json = json;
			stored.IsSubmitted = stored.IsSubmitted || submitted;
			stored.Uploads++;
		}
		return "s";
	}

	static string Str(JsonNode node) { return node == null ? null : node.ToString(); }

	string List()
	{
		object listing;
		lock (_profileIds) lock (_reports) lock (_feedback)
			listing = new
			{
				profiles = _profileIds.Select(p => new { guid = p.Key, id = p.Value }).ToList(),
				reports = _reports.Values.Select(r => new { profileID = r.ProfileId, reportIndex = r.ReportIndex, isSubmitted = r.IsSubmitted, uploads = r.Uploads }).ToList(),
				feedback = _feedback.Count
			};
		return JsonSerializer.Serialize(listing);
	}

	public void Dispose()
	{
		_listener.Stop();
		_listener.Close();
	}
}
