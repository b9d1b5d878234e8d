/*
 * Formats a dictionary's entries in enumeration order as key=value, separated by comma and space;
 * an empty dictionary gives an empty string.
 */
using System.Collections.Generic;
using System.Text;

namespace VelveNo.Curious.Extension
{
	public static class DictionaryExtension
	{
		/// <summary>The entries as "key=value, key=value".</summary>
		public static string Join<TKey, TValue>(this Dictionary<TKey, TValue> dictionary)
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<TKey, TValue> kv in dictionary)
			{
				if (sb.Length > 0) sb.Append(", ");
				sb.Append(kv.Key).Append('=').Append(kv.Value);
			}
			return sb.ToString();
		}
	}
}
