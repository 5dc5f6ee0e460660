// Stand-in for the salary system's framework (Salary.Common.Field): system tables and fields by coded column name.
using System.Text.RegularExpressions;

namespace Salary.Common.Field
{
	/// <summary>The data types of fields, by the type letter of the coded column name.</summary>
	public class SupportedType
	{
		public static readonly SupportedType Int = new SupportedType(typeof(int));
		public static readonly SupportedType Decimal = new SupportedType(typeof(decimal));
		public static readonly SupportedType String = new SupportedType(typeof(string));
		public static readonly SupportedType DateTime = new SupportedType(typeof(System.DateTime));

		public System.Type Type;
		SupportedType(System.Type type) { Type = type; }
	}

	/// <summary>A field of the system tables: the coded column name (efc02: e employee, f fix, c char, 02) and its title.</summary>
	public class DataField
	{
		public static readonly DataField EmpID = new DataField("emp_id", "人员");
		public static readonly DataField DeptID = new DataField("dept_id", "单位");
		public static readonly DataField SecID = new DataField("sec_id", "部门");
		public static readonly DataField EtypeID = new DataField("etype_id", "人员类型");

		public string FieldName;
		public string Title;

		public DataField(string fieldName, string title)
		{
			FieldName = fieldName;
			Title = title;
		}

		public SupportedType DataType
		{
			get
			{
				Match m = Regex.Match(FieldName, @"^[a-z][fu]([acdn])\d+$");
				if (FieldName.EndsWith("_id")) return SupportedType.Int;
				if (FieldName.EndsWith("_date")) return SupportedType.DateTime;
				switch (m.Success ? m.Groups[1].Value : "c")
				{
					case "a": return SupportedType.Decimal;
					case "n": return SupportedType.Int;
					case "d": return SupportedType.DateTime;
					default: return SupportedType.String;
				}
			}
		}
	}

	/// <summary>A form column: the field it edits.</summary>
	public class ColumnField : DataField
	{
		public ColumnField(string fieldName, string title) : base(fieldName, title) { }
	}

	/// <summary>The system tables, as TableClause names them.</summary>
	public class DataTable
	{
		public const string EmployeeFix = "employeefix";
		public const string _Etype = "etype_id";
	}
}
