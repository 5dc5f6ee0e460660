/*
 * Repairs employeefix records with an empty emp_name by copying values from the same employee's
 * latest record that has a name. Bug1 first collects the affected emp_ids, then for each one loads
 * the nameless rows and the named rows, fills each DBNull cell of the nameless rows from the
 * newest named row, and writes the changes back.
 */
using System;
using System.Data;
using System.Collections;

using Fetch.Utility;
using Fetch.Common;
using Salary.Common.Collection;
using Salary.Common.Context;
using Salary.Common.Data;
using Salary.Common.Etype;
using Salary.Common.Field;
using Salary.Common.Filter;
using Salary.Common.MonthScope;
using Salary.Common.Time;
using Salary.Common.Expression;
using Salary.Common.History;

using Salary.DataAccess;
using Salary.DataModi.Data;
using Salary.DataConfig;
using Salary.DataConfig.Field;
using Salary.DataConfig.Rule;
using Salary.DataConfig.Proj;
using Salary.DataConfig.Report;
using Salary.DataSql;
using Salary.Common.DataSqlHelper;

using Salary.Rule.Catcher;
using Salary.Rule.Filter;
using Salary.Rule.Report;
using Salary.Rule.Proj;
using Salary.Rule.Hitch;
using Salary.Rule.TableQuery;


namespace Special.Lanlefen
{
	/// <summary>
	/// TempBug 的摘要说明。
	/// </summary>
	public class TempBug
	{
		Context context;
		public TempBug(Context context)
		{
			this.context=context;
		}
		public void Execute()
		{
			this.Bug1();
		}
		private void Bug1()
		{
			string searchSql="select emp_id from employeefix where emp_name is null";
			// All ids are read and the reader closed before the per-employee commands run on the
			// same context.
			context.ExecuteReader(searchSql);
			ArrayList arr=new ArrayList();
			while(context.Reader.Read())
				arr.Add(context.Reader.GetInt32(0));
			context.Reader.Close();
			string sql0="select * from employeefix where emp_id={0} and emp_name is null";
			string sql1="select * from employeefix where emp_id={0} and emp_name is not null order by bgn_date desc";

			
			for(int i=0;i<arr.Count;i++)
			{
				int empid=(int)arr[i];
				DataSet ds=new DataSet();
				IDbCommand command0=context.GetCommand();
				command0.CommandText=string.Format(sql0,empid);
				// Table 0 receives the nameless rows, and table 1 the named rows with the newest
				// bgn_date first.
				context.db.Fill(command0,ds,"EmployeeFix",true);
				IDbCommand command1=context.GetCommand();
				command1.CommandText=string.Format(sql1,empid);
				// An employee with no named record is left unchanged.
				if(context.db.Fill(command1,ds,"EmployeeFix2")>0)
				{
					for(int row=0;row<ds.Tables[0].Rows.Count;row++)
					{
						for(int col=0;col<ds.Tables[0].Columns.Count;col++)
							if(ds.Tables[0].Rows[row][col] is DBNull)
							{
								// Both tables come from "select *" on the same table, so a column
								// index refers to the same column in each; row 0 of table 1 is the
								// most recent by bgn_date.
								ds.Tables[0].Rows[row][col]=ds.Tables[1].Rows[0][col];
							}
					}
					try
					{
						// An exception from the update is caught and ignored, so the loop goes on
						// with the next employee.
						context.db.Update(context.Connection,ds.Tables[0]);
					}
					catch
					{
					}
				}
			}
		}
	}
}
