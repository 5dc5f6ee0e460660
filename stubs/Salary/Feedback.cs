// Stand-in for the salary system's framework (Salary.Feedback): matching imported employees to the system's.
using System.Data;
using Salary.Common.Context;

namespace Salary.Feedback.DataAccess
{
	/// <summary>
	/// A matcher the host loads: SelfMatch pairs each imported row with itself, Match with the system's employees,
	/// departments and sections. The result tables are Emp, matchtmp, Dept and Sec.
	/// </summary>
	public interface IObjectMatch
	{
		string[] MatchCols { get; }
		string MatchName { get; }
		DataSet SelfMatch(Context context, DataTable EmpData, DataTable DeptData, DataTable SecData);
		DataSet Match(Context context, DataTable EmpData, DataTable DeptData, DataTable SecData);
	}
}
