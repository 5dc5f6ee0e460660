// Stand-in for the salary system's framework (Fetch.Common): date and number helpers.
using System;
using System.Globalization;

namespace Fetch.Common
{
	public class DateFormat
	{
		public static string Format(object date, string format)
		{
			return date is DateTime d ? d.ToString(format, CultureInfo.InvariantCulture) : "";
		}

		/// <summary>Reads a date written in format.</summary>
		public static DateTime Format(string date, string format)
		{
			return DateTime.ParseExact(date, format, CultureInfo.InvariantCulture);
		}
	}

	public class PowerTools
	{
		/// <summary>part: "d" days, "m" months, "y"/"yyyy" years.</summary>
		public static DateTime DateAdd(string part, int n, DateTime d)
		{
			switch (part.ToLower())
			{
				case "d": case "day": return d.AddDays(n);
				case "m": case "month": return d.AddMonths(n);
				default: return d.AddYears(n);
			}
		}

		/// <summary>a less b, in whole parts ("m" months counts the calendar months between).</summary>
		public static int DateDiff(string part, DateTime a, DateTime b)
		{
			switch (part.ToLower())
			{
				case "d": case "day": return (a.Date - b.Date).Days;
				case "m": case "month": return (a.Year - b.Year) * 12 + a.Month - b.Month;
				default: return a.Year - b.Year;
			}
		}

		public static DateTime FirstDayOfMonth(DateTime d) { return new DateTime(d.Year, d.Month, 1); }
		public static DateTime LastDayOfMonth(DateTime d) { return FirstDayOfMonth(d).AddMonths(1).AddDays(-1); }

		static int Digits(string format)
		{
			int dot = format.IndexOf('.');
			return dot < 0 ? 0 : format.Length - dot - 1;
		}

		/// <summary>Rounds half away from zero to the digits of format ("0", "0.00").</summary>
		public static decimal Round(decimal d, string format) { return Math.Round(d, Digits(format), MidpointRounding.AwayFromZero); }

		/// <summary>Rounds up to the digits of format.</summary>
		public static decimal RoundUp(decimal d, string format)
		{
			decimal f = (decimal)Math.Pow(10, Digits(format));
			return Math.Ceiling(d * f) / f;
		}

		public static bool IsInteger(string s) { return int.TryParse(s, out _); }

		/// <summary>A 身份证号码 in its 18-digit form (a 15-digit one is converted), or "" when it is not valid.</summary>
		public static string SFZ(string id)
		{
			id = (id ?? "").Trim().ToUpper();
			if (id.Length == 15 && long.TryParse(id, out _)) id = id.Substring(0, 6) + "19" + id.Substring(6) + "?";
			if (id.Length != 18 || !long.TryParse(id.Substring(0, 17), out _)) return "";
			int[] w = { 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2 };
			int sum = 0;
			for (int i = 0; i < 17; i++) sum += (id[i] - '0') * w[i];
			char check = "10X98765432"[sum % 11];
			if (id[17] == '?') id = id.Substring(0, 17) + check;
			if (id[17] != check) return "";
			if (!DateTime.TryParseExact(id.Substring(6, 8), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _)) return "";
			return id;
		}
	}
}
