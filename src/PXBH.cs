/*
 * Gives an employee a training number at a chosen position and renumbers the other employees of
 * the same department, section and type around it; for types 1 and 2, only those with the same
 * identity value count. SetRYPX reads the employee's row, builds a three-character prefix and
 * numbers the peers in their old order while skipping the chosen slot. It then writes every number
 * to both employee tables. All queries share the context reader, so each reader is closed before
 * the next command runs.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using Salary.Common;
using Salary.Common.Context;
using Salary.Common.Time;
using Salary.Common.DataSqlHelper;
namespace Special.Lanlefen
{
	public class PXBH
	{
		private const string sf_field     = "efc00";      //身份.
		private const string pxbh_field   = "euc11";      //培训编号.
		private const string oldpxbh_field = "efc11";     //培训编号.
		private Context context;

		private ListDictionary ld1 = new ListDictionary();
		private string sql1 = "";
		private string sql2 = "";

		public PXBH(Context _context) 
		{
			context = _context;
		}

		public bool SetRYPX(int emp_id,int xh)
		{
			TimeScope ts = new TimeScope(context);

			string o_sf = "0";

			// Built on the first call only and then kept in the field, so later calls reuse the
			// time and version conditions taken from the first call's TimeScope.
			if (sql1=="")			
			{
				// 1、查询原有的部门、身份、及类别。
				sql1 = "select dept_id , sec_id ,etype_id ";
				sql1 += " , " + sf_field;
				TableClause tc1 = new TableClause();
				tc1.AddTable(sql1);
				sql1 = sql1 + " from " + tc1.FromTableString();
				sql1 += " where emp_id = {0}";
				if (tc1.BuildRelationSql() != "")
					sql1 = sql1 + " and " +tc1.BuildRelationSql();
				sql1 = sql1 + " and " + tc1.BuildTimeSql(ts,context);
				sql1 = sql1 + " and " + tc1.BuildVersionSql(ts,context);
				sql1 = tc1.AttechFieldPrefix(sql1);
			}
			context.ExecuteReader(String.Format(sql1,emp_id));
			if (context.Reader.Read())
			{
				int dept_id = context.Reader.GetInt32(0);
				int sec_id  = context.Reader.GetInt32(1);
				int etype_id = context.Reader.GetInt32(2);

				o_sf = "0";
				if (etype_id == 1 || etype_id == 2)
				{
					// Identity counts only for types 1 and 2, and a null or blank value is treated
					// as "0".
					o_sf = context.Reader.IsDBNull(3) ? null : context.Reader.GetString(3);
					if (o_sf == null || o_sf.Trim() == "")
						o_sf = "0";					
				}
				context.Reader.Close();


				// 2.按员工新产生的培训编号
				//   ** 1) 先确定前缀
				string s_xh = sec_id.ToString().PadLeft(2,'0') + o_sf;
				if (s_xh.Length > 3) s_xh = s_xh.Substring(s_xh.Length - 3);
				string s_kssxh = s_xh + xh.ToString().PadLeft(5,'0');

				
				// 存储需要调整的所有员工及其编号.
				ArrayList mz = new ArrayList();

				//   ** 2) 查询同部门、同科室、同类别（及同身份）的其他员工.
				sql2 = "select emp_id ," + oldpxbh_field;	// 单纯的主键emp_id			
				TableClause tc2 = new TableClause();
				tc2.AddTable(sql2);
				tc2.AddTable(sf_field);  
				tc2.AddTable(oldpxbh_field);
				tc2.AddTable("dept_id");
				tc2.AddTable("sec_id");
				tc2.AddTable(pxbh_field);
				sql2 = sql2 + " from " + tc2.FromTableString();
				sql2 += " where dept_id = {0} and sec_id = {1} and etype_id ={2}";
				if (etype_id == 1 || etype_id == 2)
					sql2 += " and " + sf_field + " = {3}";
				sql2 = sql2 + " and " + tc2.BuildRelationSql();
				sql2 = sql2 + " and " + tc2.BuildTimeSql(ts,context);
				sql2 = sql2 + " and " + tc2.BuildVersionSql(ts,context);
				sql2 = sql2 + " and emp_id <> " + emp_id ;					
				sql2 += " order by 2";	// 按原培训编号升序.
				sql2 = tc2.AttechFieldPrefix(sql2);
				
				// {3} appears only for types 1 and 2; otherwise String.Format ignores the extra
				// argument.
				context.ExecuteReader(String.Format(sql2,dept_id,sec_id,etype_id
					,context.db.DBString(o_sf)));
				if (s_xh.Length > 3)
					s_xh = s_xh.Substring(s_xh.Length - 3);
				int k = 0;
				while (context.Reader.Read())
				{
					k++;
					// With xh = 2 and three peers, the peers get 1, 3 and 4, k ends the loop at 4
					// and reaches 5 after the next increment, and the employee keeps 2; xh = 0 or
					// 9 would become 5, the end of the list.
					if (k == xh)	// 原来已经占用该排序号时后挪一位.
						k++;
					object[] objs = {context.Reader.GetInt32(0)
									 ,context.db.DBString(s_xh + k.ToString().PadLeft(5,'0'))};
					mz.Add(objs);
				}
				k++;	// 该值为该部门、类型最大排序号的排序号.
				if (xh == 0 || xh > k) xh = k;
				object[] os = {emp_id ,context.db.DBString(s_xh + xh.ToString().PadLeft(5,'0'))};
				mz.Add(os);
				context.Reader.Close();

				//   ** 4）按编号调整其它所有在职人员.
				//          先按照其排序原则查询其后编号并存储.

				string sql4 = "update Employeeunfix set " + pxbh_field +" = {1} where emp_id= {0} ";
				sql4 += " and " + ts.TableTimeString("EmployeeunFix",context);
				sql4 += " and " + ts.TableVersionString("EmployeeunFix",context);

				for(int i=0;i<mz.Count;i++)
				{
					object[] objs = (object[])mz[i];
					context.ExecuteNonQuery(String.Format(sql4,objs));
				}

				// 同步更新固定信息中的培训编号.
				sql4 = "update Employeefix set " + oldpxbh_field +" = {1} where emp_id= {0} ";
				sql4 += " and " + ts.TableTimeString("EmployeeFix",context);
				sql4 += " and " + ts.TableVersionString("EmployeeFix",context);

				for(int i=0;i<mz.Count;i++)
				{
					object[] objs = (object[])mz[i];
					context.ExecuteNonQuery(String.Format(sql4,objs));
				}
				return true;
			}
			else
			{
				// No row for this employee in the current scope, so nothing is changed.
				context.Reader.Close();
				return false;
			}
		}
              
		public void SetPXBH()
		{
		}
	}
}
