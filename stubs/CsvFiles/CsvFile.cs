// Replacement for the CsvFiles library (outside code no registry serves): typed CSV files whose
// columns are a class's public fields. Hands on to NuGet CsvHelper.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using CsvHelper;
using CsvHelper.Configuration;

namespace CsvFiles
{
	public static class CsvFile
	{
		// Tuning switches of the original library; CsvHelper needs none of them.
		public static bool UseLambdas;
		public static bool UseTasks;
		public static bool FastIndexOfAny;

		internal static CsvConfiguration Configuration()
		{
			return new CsvConfiguration(CultureInfo.InvariantCulture) { MemberTypes = MemberTypes.Fields };
		}

		public static IEnumerable<T> Read<T>(string path)
		{
			using (StreamReader reader = new StreamReader(path))
			using (CsvReader csv = new CsvReader(reader, Configuration()))
				foreach (T record in csv.GetRecords<T>()) yield return record;
		}
	}

	public class CsvFile<T> : IDisposable
	{
		readonly StreamWriter _writer;
		readonly CsvWriter _csv;

		public CsvFile(string path)
		{
			_writer = new StreamWriter(path);
			_csv = new CsvWriter(_writer, CsvFile.Configuration());
			_csv.WriteHeader<T>();
			_csv.NextRecord();
		}

		public void Append(T record)
		{
			_csv.WriteRecord(record);
			_csv.NextRecord();
		}

		public void Dispose()
		{
			_csv.Dispose();
			_writer.Dispose();
		}
	}
}
