using System;
using System.IO;
using Salary.Common.Context;

namespace Special.Lanlefen.Tests
{
	/// <summary>A fresh copy of the example's sample database for each test.</summary>
	public static class Sample
	{
		public static Context Open()
		{
			// A new GUID-named file per call, so no two tests share a database.
			return Example.Host.Open(Path.Combine(Path.GetTempPath(), "lanlefen-" + Guid.NewGuid().ToString("N") + ".db"));
		}
	}
}
