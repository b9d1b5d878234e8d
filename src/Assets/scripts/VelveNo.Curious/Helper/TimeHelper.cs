using System;
using UnityEngine;

namespace VelveNo.Curious.Helper
{
	public static class TimeHelper
	{
		/// <summary>
		/// Whether the date's month and day lie in [startMMdd, endMMdd]; a range whose start is after its
		/// end wraps the year end (e.g. 1201 to 0105).
		/// </summary>
		public static bool IsDateInRange(DateTime date, string startMMdd, string endMMdd, bool log = true)
		{
			int day = date.Month * 100 + date.Day;
			int start = int.Parse(startMMdd);
			int end = int.Parse(endMMdd);
			bool inRange = start <= end ? (day >= start && day <= end) : (day >= start || day <= end);
			if (log)
			{
				Debug.Log(string.Format("TimeHelper.IsDateInRange(): {0:yyyy-MM-dd} in {1}~{2} = {3}", date, startMMdd, endMMdd, inRange));
			}
			return inRange;
		}
	}
}
