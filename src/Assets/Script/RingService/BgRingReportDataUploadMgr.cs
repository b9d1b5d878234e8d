/*
 * Uploads the selected profile and its reports to a server on a BackgroundWorker. UploadReportData
 * must attach the work and completion handlers before Run starts the worker with a JSON fragment.
 * The completion handler detaches both, so every Run needs that pairing again. The work uploads
 * the profile without its reports to get a profile ID. It then stamps that ID into each report,
 * patches NaN scores and empty timestamps, uploads the reports one by one and marks the matching
 * play histories. A failure logs and ends the work without retrying.
 */
using System;
using System.Security.Cryptography;
using System.ComponentModel;

using UnityEngine;
using SimpleJSON;

using TALVEFEN.Ring;

namespace VelveNo.Curious.Service{
	public class BgRingReportDataUploadMgr : BgPersistanceMgr{
		
		BackgroundWorker	bgWorker;
		RingAppManager		_appMgr;
		
		/// <summary>
		/// Only source of the random digits in GetRandomTimestamp.
		/// </summary>
		System.Random rnd = new System.Random();
		
		public BgRingReportDataUploadMgr(string address){
			
			_appMgr			= RingAppManager.Instance;
			
			serverAddress	= address;
			
			Debug.Log("BgRingReportDataUploadMgr.BgRingReportDataUploadMgr: constructor");
			bgWorker = new BackgroundWorker();
			// Allows Cancel to call CancelAsync, which throws when cancellation is not supported.
			bgWorker.WorkerSupportsCancellation = true;
		}
		
		public void Cancel(){
			Debug.Log("BgRingReportDataUploadMgr.Cancel: cancel");
			bgWorker.CancelAsync();
			Debug.Log("BgRingReportDataUploadMgr.Cancel: cancelled");
		}
		
		public void Run(string json)
		{
			Debug.Log("BgRingReportDataUploadMgr.Run");
			// A call made while the worker is busy is dropped, not queued, so that JSON is not
			// uploaded.
			if(!bgWorker.IsBusy){
				// Start the asynchronous operation. 
				bgWorker.RunWorkerAsync(json);
				Debug.Log("BgRingReportDataUploadMgr.Run: running");
			}
		}
		
		public void UploadReportData(){
			
			// Each call adds one pair of handlers and each completion removes one, so one call per
			// Run keeps a single upload per run.
			bgWorker.DoWork += new DoWorkEventHandler(bgWorker_uploadReportData);
			bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgWorker_uploadReportDataCompleted);
		}
		
		void bgWorker_uploadReportDataCompleted(object sender, RunWorkerCompletedEventArgs e){
			
			// Removing a freshly created delegate works because delegates over the same method and
			// target compare equal.
			bgWorker.DoWork -= new DoWorkEventHandler(bgWorker_uploadReportData);
			bgWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(bgWorker_uploadReportDataCompleted);
			
			Debug.Log("BgRingReportDataUploadMgr.bgWorker_uploadReportDataCompleted");
		}
		
		void bgWorker_uploadReportData(object sender, DoWorkEventArgs e){
			Debug.Log("BgRingReportDataUploadMgr.bgWorker_uploadReportData: " + e.Argument );
			
			try{
				// getVersion must succeed before anything is sent.
				if(!getVersion()){
					Debug.LogError("BgRingReportDataUploadMgr.bgWorker_uploadReportData: getVersion() fail");
					return;
				}
				
				RingUserProfile	profile	= _appMgr.DataMgr.SelectedUserProfile;
				
				string profileJSONString = e.Argument.ToString();
				
				// The argument holds object members without the outer braces, so the braces are
				// added before parsing.
				JSONNode profileNode 	= JSONNode.Parse("{"+profileJSONString+"}");
				
				// JSONArray "reports" in profileNode
				JSONNode reportsArrayNode	= profileNode.Remove("reports");
				
				int profileID = -1;
				// Taken from the JSON when it parses, then replaced by the server's answer in
				// either branch before any report is sent.
				bool containProfID = int.TryParse((string)profileNode["profileID"], out profileID);

				if(containProfID){
					Debug.Log("BgRingReportDataUploadMgr.bgWorker_uploadReportData: contain ProfileId " + profileID);
				}else{
					Debug.Log("BgRingReportDataUploadMgr.bgWorker_uploadReportData: do not contain ProfileId.");
				}
				
				// The reports array has been removed, so the profile upload carries none; they are
				// sent separately below.
				string pJSONString = profileNode.ToString();
				
				bool uploadReport = false;
				
				string profileRequestFlag = profileNode["request"].Value;
				// Request "1" takes the two-step path, where the reply is "id,code". For example
				// "42,1" sets the ID to 42, and because the code is 1 the profile is sent again
				// with request "2". Reports go out only if that second reply is exactly "rs". A
				// code other than 1 keeps the ID but leaves uploadReport false.
				if(!string.IsNullOrEmpty(profileRequestFlag) && profileRequestFlag == "1"){	// user want a profile id(sid) from server
					
					int receivedProfileId = 0;
					// Each upload string joins two tags and the JSON with at.
					string pUploadString = "SRPF" + at + "RPF" + at + pJSONString;
					
					// the cloud will return a request code(number) which tells us that 
					//		if we has got the profile id post correctly. 
					//		1 means correctly
					// 		2 means not correctly
					string profileIDRequestCode = Upload(pUploadString);
					if(!profileIDRequestCode.Contains(",")){
						Debug.LogError("BgRingReportDataUploadMgr.bgWorker_uploadReportData: no request code recived: " + profileIDRequestCode);
						return;
					}else{
						string[] pidandcodes = profileIDRequestCode.Split(new char[]{','});
						
						// A reply with more than one comma, such as "42,1,0", stops here.
						if(pidandcodes == null || pidandcodes.Length != 2){
							Debug.LogError("BgRingReportDataUploadMgr.bgWorker_uploadReportData: result string after request is wrong" );
							return;
						}
						// reponse result 1 means success
						// response result 2 means failed
						if(int.TryParse(pidandcodes[0], out receivedProfileId)){
							profileID = receivedProfileId;
							profile.ProfileID = receivedProfileId;
							
							Debug.Log("BgRingReportDataUploadMgr.bgWorker_uploadReportData: get ProfileID " + receivedProfileId);
						}else{
							Debug.LogError("BgRingReportDataUploadMgr.bgWorker_uploadReportData: the first value is not id: "+pidandcodes[0]);
							return;
						}
						
						int bidResultValue = 0;
						if(int.TryParse(pidandcodes[1], out bidResultValue)){
							if(bidResultValue == 1){
								Debug.Log("BgRingReportDataUploadMgr.bgWorker_uploadReportData: get request code " + bidResultValue);
								JSONNode tempNode = JSONNode.Parse(pJSONString);
								tempNode["request"] = "2";	// set to 2 to avoid the second time request new profile ID
								pJSONString = tempNode.ToString();
								
								Debug.Log("BgRingReportDataUploadMgr.bgWorker_uploadReportData: reset request by " + pJSONString);
								
								string pUploadString2 = "SRPF" + at + "RPF" + at + pJSONString;
								string response = Upload(pUploadString2);
								
					        	if(response.Equals("rs")){
									uploadReport = true;
									Debug.Log("BgRingReportDataUploadMgr.bgWorker_uploadReportData: reset request code success");
					        	}else{
									Debug.LogError("BgRingReportDataUploadMgr.bgWorker_uploadReportData: reset request code unsuccess: " + response);
									return;
								}
							}
						}else{
							Debug.LogError("BgRingReportDataUploadMgr.bgWorker_uploadReportData: the second value is not request number "+pidandcodes[1]);
							return;
						}
					}
					

				}else{
					// get profile id directly tells us what happened, no extra request
					int receivedProfileId = 0;
					
					string pUploadString = "SRPF" + at + "RPF" + at + pJSONString;
					// in this branch, the cloud will return us the Profile id directly
					string receivedPID = Upload(pUploadString);
					
					if(int.TryParse(receivedPID, out receivedProfileId)){
						profileID = receivedProfileId;
						profile.ProfileID = receivedProfileId;
						
						Debug.Log("BgRingReportDataUploadMgr.bgWorker_uploadReportData: get ProfileID " + receivedProfileId);
					}else{
						Debug.LogError("BgRingReportDataUploadMgr.bgWorker_uploadReportData: get ProfileID fail: " + receivedPID);
						return;
					}
					
					uploadReport = true;
				}
				
				
				
				if(!uploadReport){
					Debug.Log("BgRingReportDataUploadMgr.bgWorker_uploadReportData: Not Upload Reports");
					return;
				}
				
				// collect the report nodes of the JSON array
				System.Collections.Generic.List<JSONNode> reportNodes = new System.Collections.Generic.List<JSONNode>();
				
				int reportCount = reportsArrayNode.Count;
				
				for(int i=0;i<reportCount;i++){
					JSONNode reportNode = reportsArrayNode[i];
					
					// Every report gets the newly obtained ID as a string, overriding whatever it
					// carried.
					reportNode["profileID"] = string.Empty + profileID;
					
					CheckReportJSONValue(reportNode);
					
					reportNodes.Add(reportNode);
				}
				
				for(int i=0;i<reportNodes.Count;i++)
				{
					
					// Get ReportIndex
					JSONNode rNode 	= reportNodes[i];
					
					// Must parse as an integer: it is the play history index looked up after
					// upload, and plus one it is the number shown in logs.
					string reportIndex 	= rNode["reportInternalIndex"].Value;
					string reportMode	= rNode["reportInternalUploadMode"].Value;
					
					int ri		= -1;
					
					// Either upload mode "submit" or an already set reportInternalSubmittedFlag
					// makes isSubmitted true, so a report submitted earlier keeps the flag when
					// re-uploaded.
					bool submitMode = reportMode.Equals("submit");
					
					if(rNode["reportInternalSubmittedFlag"].AsBool || submitMode){
						rNode["isSubmitted"].AsBool = true;
					}else{
						rNode["isSubmitted"].AsBool = false;
					}
					
					// A report whose index does not parse is never uploaded, and the loop moves
					// on.
					if(int.TryParse(reportIndex, out ri)){
						
						string rJSONString = rNode.ToString();
						string reportUploadString = "SRRWS" + at + "RRWS" + at + rJSONString;
						
						string stateResult = Upload(reportUploadString);
						
						// Only a reply of exactly "s" counts as success; a failed report is logged
						// and the remaining reports still go out.
						if(!stateResult.Equals("s")){
				        	Debug.LogError("BgRingReportDataUploadMgr.bgWorker_uploadReportData: upload unsuccess: stateResult: "+stateResult);
				        	Debug.LogError("BgRingReportDataUploadMgr.bgWorker_uploadReportData: upload unsuccess: stateUploadData: "+stateResult);
				        }else{
							
							Debug.Log("BgRingReportDataUploadMgr.bgWorker_uploadReportData: upload success.");
						
							RingPlayHistoryItemProxy playHistory	= null;
							
							// Here the server has the report, but no local flag changes.
							if(!profile.TryGetCompleteOrLoadedPlayHistoryItemProxy(ri, out playHistory)){
								Debug.LogError("BgRingReportDataUploadMgr.bgWorker_uploadReportData: PlayHistoryItem "+ri+" is not complete nor loaded");
								continue;
							}
							
							if(!playHistory.IsUploaded){
								playHistory.IsUploaded = true;
								Debug.Log("BgRingReportDataUploadMgr.bgWorker_uploadReportData: report " + (ri+1) + " is uploaded.");
							}else{
								Debug.Log("BgRingReportDataUploadMgr.bgWorker_uploadReportData: report " + (ri+1) + " is already uploaded.");
							}
							
							if(submitMode){
								if(!playHistory.IsSubmitted){
									Debug.Log("BgRingReportDataUploadMgr.bgWorker_uploadReportData: report " + (ri+1) + " is submitted.");
									playHistory.IsSubmitted = true;
								}else{
									Debug.Log("BgRingReportDataUploadMgr.bgWorker_uploadReportData: report " + (ri+1) + " is submitted again.");
								}
								// Cleared only after a successful upload in submit mode; on any
								// failure IsSubmitting stays as it was.
								playHistory.IsSubmitting = false;
							}else{
								Debug.Log("BgRingReportDataUploadMgr.bgWorker_uploadReportData: report " + (ri+1) + " is not in submit mode.");
							}
						}
						
					}else{
						Debug.LogError("reportInternalIndex is not integer: "+reportIndex);
						
					}
				}
				
				Debug.Log("BgRingReportDataUploadMgr.bgWorker_uploadReportData: End");
			}catch(Exception e1){
				Debug.LogError("BgRingReportDataUploadMgr.bgWorker_uploadReportData Exception: " + e1 );
			}
		}
		
		/// <summary>
		/// Writes "0" for each of three numeric fields that reads as NaN, and fills an empty
		/// reportTs with a timestamp that has a random suffix.
		/// </summary>
		void CheckReportJSONValue(JSONNode reportNode){
			
			float willingnessGTI = reportNode["willingnessGTI"].AsFloat;
			if(float.IsNaN(willingnessGTI)){
				reportNode["willingnessGTI"] = "0";
				Debug.LogError("IsNaN(willingnessGTI)");
			}
			float willingnessBTI = reportNode["willingnessBTI"].AsFloat;
			if(float.IsNaN(willingnessBTI)){
				reportNode["willingnessBTI"] = "0";
				Debug.LogError("IsNaN(willingnessBTI)");
			}
			float hesitationMean = reportNode["hesitationMean"].AsFloat;
			if(float.IsNaN(hesitationMean)){
				reportNode["hesitationMean"] = "0";
				Debug.LogError("IsNaN(hesitationMean)");
			}
			
			string reportTS = (string)reportNode["reportTs"];
			if(string.IsNullOrEmpty(reportTS)){
				reportNode["reportTs"] = GetRandomTimestamp();
				Debug.LogError("IsNullOrEmpty(reportTs)");
				
				
			}
			
		}
		
		string GetCurrentTimestamp(){
			DateTime now = DateTime.UtcNow;
			// UTC time with five fractional-second digits.
			return now.ToString("yyyy-MM-dd HH:mm:ss.fffff");
		}
		
		// make a random timestamp for defend
		string GetRandomTimestamp(){
			// UTC time to the second, then a point and ten random digits from 0-9, so two stamps
			// made within the same second are unlikely to match.
			DateTime now = DateTime.UtcNow;
			string baseStr = now.ToString("yyyy-MM-dd HH:mm:ss");
			string randomStr = "";
			baseStr = baseStr + ".";
			for(int i=0;i<10;i++){
				randomStr = string.Empty + rnd.Next(0,10);
				baseStr+=randomStr;
			}
			return baseStr;
		}
	}
}
