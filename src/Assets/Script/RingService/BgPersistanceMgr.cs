using System;
using System.Net.Http;
using System.Text;

using UnityEngine;

namespace VelveNo.Curious.Service{
	/// <summary>
	/// Talks to the report server at serverAddress: GET serverAddress/version answers the server's
	/// version; POST serverAddress/upload takes a command string "COMMAND" + at + "TABLE" + at + data
	/// and answers its result. Synchronous: it is called on a BackgroundWorker thread.
	/// </summary>
	public class BgPersistanceMgr{

		protected string	serverAddress;
		protected string	at	= "@";

		static readonly HttpClient client = new HttpClient{ Timeout = TimeSpan.FromSeconds(20) };

		protected bool getVersion(){
			if(string.IsNullOrEmpty(serverAddress)){
				Debug.LogError("BgPersistanceMgr.getVersion: no server address");
				return false;
			}
			try{
				string version = client.GetStringAsync(serverAddress.TrimEnd('/') + "/version").GetAwaiter().GetResult();
				Debug.Log("BgPersistanceMgr.getVersion: " + version);
				return !string.IsNullOrEmpty(version);
			}catch(Exception e){
				Debug.LogError("BgPersistanceMgr.getVersion: " + e.Message);
				return false;
			}
		}

		protected string Upload(string data){
			try{
				StringContent content = new StringContent(data, Encoding.UTF8, "text/plain");
				HttpResponseMessage response = client.PostAsync(serverAddress.TrimEnd('/') + "/upload", content).GetAwaiter().GetResult();
				string result = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
				Debug.Log("BgPersistanceMgr.Upload: " + (int)response.StatusCode + " " + result);
				return result;
			}catch(Exception e){
				Debug.LogError("BgPersistanceMgr.Upload: " + e.Message);
				return string.Empty;
			}
		}
	}
}
