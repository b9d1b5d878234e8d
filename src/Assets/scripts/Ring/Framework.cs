using System;
using System.IO;
using UnityEngine;

namespace VelveNo.Curious.Ring
{
	/// <summary>
	/// The app's framework services: its configuration.
	/// </summary>
	public class Framework
	{
		private static Framework _instance;
		private ConfigAgent _configAgent = new ConfigAgent();

		public static Framework Instance
		{
			get { return _instance ?? (_instance = new Framework()); }
		}

		public ConfigAgent ConfigAgent
		{
			get { return _configAgent; }
		}
	}

	/// <summary>
	/// The installation's identity: a GUID made on the first start and kept in the data folder, and the bundle.
	/// </summary>
	public class ConfigAgent
	{
		private const string GUID_FILENAME = "/installation";
		private string _installationGUID;

		public string InstallationGUID
		{
			get
			{
				if (_installationGUID == null)
				{
					string filename = Application.persistentDataPath + GUID_FILENAME;
					if (File.Exists(filename))
					{
						_installationGUID = File.ReadAllText(filename).Trim();
					}
					if (string.IsNullOrEmpty(_installationGUID))
					{
						_installationGUID = Guid.NewGuid().ToString("N");
						File.WriteAllText(filename, _installationGUID);
						Debug.Log("ConfigAgent: new installation " + _installationGUID);
					}
				}
				return _installationGUID;
			}
		}

		public string BundleID
		{
			get { return typeof(ConfigAgent).Assembly.GetName().Name; }
		}

		public string BundleVersion
		{
			get { return typeof(ConfigAgent).Assembly.GetName().Version.ToString(3); }
		}
	}
}
