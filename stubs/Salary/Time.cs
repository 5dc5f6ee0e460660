// Stand-in for the salary system's framework (Salary.Common.Time): the working date and the time window of a query.
using System;
using Salary.Common.Context;

namespace Salary.Common.Time
{
	public class TimeController
	{
		/// <summary>The working date: the settings row CurrentDate, so that runs repeat.</summary>
		public static DateTime CurrentDate(Context.Context context)
		{
			object o = context.ExecuteScalar("select value from settings where name='CurrentDate'");
			return o == null || o is DBNull ? DateTime.Today : DateTime.Parse((string)o);
		}

		public static DateTime MaxDate() { return new DateTime(9999, 12, 31); }
	}

	/// <summary>The dates a query looks at: the history rows valid from FromDate to ToDate, of the version in force now.</summary>
	public class TimeScope
	{
		public enum TimeUnit { Day, Month, Year }

		public DateTime FromDate;
		public DateTime ToDate;
		/// <summary>The date whose version of the records is read: the working date.</summary>
		public DateTime ViewPoint;

		public TimeScope(Context.Context context) : this(TimeController.CurrentDate(context), context) { }

		public TimeScope(DateTime date, Context.Context context)
		{
			FromDate = ToDate = date;
			ViewPoint = context == null ? date : TimeController.CurrentDate(context);
		}

		public TimeScope Clone()
		{
			return (TimeScope)MemberwiseClone();
		}

		public string TableTimeString(string table, Context.Context context)
		{
			return string.Format("{0}.bgn_date<={1} and {0}.end_date>={2}", table, context.db.DBString(ToDate), context.db.DBString(FromDate));
		}

		public string TableVersionString(string table, Context.Context context)
		{
			return string.Format("{0}.implement_date<={1} and {0}.disable_date>={1}", table, context.db.DBString(ViewPoint));
		}
	}
}
