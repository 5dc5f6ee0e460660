/*
 * Copies one subordinate unit's salary data from an Access file, opened through the Jet OLE DB
 * provider, into the main database behind a Context. The constructor reads the unit's code and
 * name from the file's A101 table and finds the unit's dept_id. It marks the unit as already read
 * if it has employees; otherwise it picks a baseId offset for imported employee ids. Execute first
 * empties the raw copy tables and then, in one transaction, runs ImportOldData, Main, KH, Ext,
 * Else and Tail in that order; later steps read rows written by earlier ones. The steps share
 * srcDB, dept_id, baseId and currentSql, and any failure rolls the transaction back and rethrows
 * with the last recorded SQL.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Collections;
using System.Data.Sql;

using Salary.Common.Context;
using Salary.Common;
using Salary.Common.Time;
using Salary.DataConfig;
using Salary.DataConfig.Field;
using Salary.DataAccess;
using Salary.DataModi;
using Fetch.DatabaseAccess;

namespace Special.Lanlefen
{
	/// <summary>
	/// Init 的摘要说明。
	/// </summary>
	public class InitXZ
	{
		/// <summary>
		/// Validates the source file and resolves where its data will go; every check here runs
		/// before Execute, so a bad file or unknown unit fails at construction.
		/// </summary>
		public InitXZ(string src,Context context)
		{
			// src is the path of the Access file, appended directly as the Jet data source.
			srcDB = new Fetch.DatabaseAccess.DB("oleDb","Provider=Microsoft.Jet.OLEDB.4.0;Data source=" + src);
			IDbConnection srcConn = srcDB.getConnection();
			IDbCommand srcComm = srcDB.getCommand();
			srcComm.Connection = srcConn;
			srcConn.Open();

			//下级单位编号
			currentSql = "select A10101 from A101";
			srcComm.CommandText = currentSql;
			// ExecuteScalar returns the first column of the first row, and null when A101 has no
			// rows, which the check below turns into an exception.
			string dfc00 = (string)srcComm.ExecuteScalar();

			//下级单位名称
			currentSql = "select A10102 from A101";
			srcComm.CommandText = currentSql;
			dept_name = (string)srcComm.ExecuteScalar();
			if (dfc00==null || dept_name==null) throw new Exception("不是合法的下级数据库");

			// The source connection is only open for these two reads; ImportOldData and Ext open
			// their own connections on the same srcDB.
			srcConn.Close();


			//检查下级单位是不是已经建立
			currentSql = "select dept_id from departmentfix where dfc00=" + context.db.DBString(dfc00.Trim());
			// The unit must already exist in departmentfix under its trimmed code; the lookup
			// result is cast straight to int as dept_id.
			object obj = context.ExecuteScalar(currentSql);
			if (obj!=null){
				dept_id = (int)obj;
			}
			else{
				throw new Exception("接受" + dept_name + "数据库错误，单位不在提供的单位列表中");
			}
			
			//检查下级单位是不是已经读过
			currentSql = "select emp_id from employeefix where dept_id=" + dept_id;
			// Any employeefix row for this dept_id counts as a previous import, and Execute then
			// returns without touching the database.
			obj = context.ExecuteScalar(currentSql);
			if (obj!=null){
				readed = true;
			}
			else{
				// The highest emp_id decides baseId, so this unit's ids start in a fresh block of
				// 10000: a maximum of 23456 gives (2+1)*10000 = 30000, and exactly 30000 gives
				// 40000. With no employees at all, baseId stays 0.
				currentSql = "select emp_id from employeefix order by emp_id desc";
				obj = context.ExecuteScalar(currentSql);
				if (obj!=null){
					//分段加载数据库
					baseId = (((int)obj)/10000+1)*10000;
				}
				// Only done for a unit that hasn't been imported yet, before any other write.
				currentSql = "Update DepartmentFix set dept_super=0 where dept_id=" + dept_id;
				context.ExecuteNonQuery(currentSql);
			}
		}

		/// <summary>
		/// Truncates the same 17 tables that ImportOldData fills in the main database, so each
		/// import starts from empty copies; Execute calls it before BeginTrans.
		/// </summary>
		private void ClearOldTable(Context context)
		{
				//清空老数据
				string strdel = "\r\n"
					+ "truncate table A101;\r\n"
					+ "truncate table A102;\r\n"
					+ "truncate table A103;\r\n"
					+ "truncate table A104;\r\n"
					+ "truncate table A105;\r\n"
					+ "truncate table A106;\r\n"
					+ "truncate table A109;\r\n"
					+ "truncate table A110;\r\n"
					+ "truncate table A111;\r\n"
					+ "truncate table A118;\r\n"
					+ "truncate table A122;\r\n"
					+ "truncate table A123;\r\n"
					+ "truncate table A124;\r\n"
					+ "truncate table A212;\r\n"
					+ "truncate table A501;\r\n"
					+ "truncate table A603;\r\n"
					+ "truncate table D101;\r\n"
					+ "\t\t\t";
				context.ExecuteNonQuery(strdel);
		}
				
		/// <summary>
		/// For each name in oldTables, reads the source rows and writes them as new rows into the
		/// same-named table in the main database inside the current transaction.
		/// </summary>
		private void ImportOldData(Context context)
		{
			IDbConnection srcConn = srcDB.getConnection();
			IDbCommand srcComm = srcDB.getCommand();
			srcComm.Connection = srcConn;
			srcConn.Open();		

			//以下是导入老数据
			for (int i=0;i<oldTables.Length;i++){
				DataSet ds = new DataSet();
				// distinct drops rows that are identical in every column before the copy.
				this.currentSql = "select distinct * from " + oldTables[i];
				srcComm.CommandText = currentSql;
				srcDB.Fill(srcComm,ds,oldTables[i]);

				DataSet ds1 = new DataSet();
				IDbCommand dstComm = context.GetCommand();
				// Builds an empty table with the destination schema, so values are stored under
				// the destination's column types.
				context.db.FillSchema(dstComm,SchemaType.Source,ds1,oldTables[i]);

				for (int j=0;j<ds.Tables[0].Rows.Count;j++){
					DataRow row = ds1.Tables[0].NewRow();
					// ItemArray is assigned by position, so the source and destination tables must
					// list their columns in the same order; an array longer than the destination's
					// column count makes the assignment throw.
					row.ItemArray = ds.Tables[0].Rows[j].ItemArray;
					ds1.Tables[0].Rows.Add(row);
				}
				// Every row was added with Rows.Add, so the update writes them all as inserts.
				context.db.Update(context.Connection,ds1.Tables[0],context.Transaction);
			}

			srcConn.Close();
		}

		/// <summary>
		/// Each oldValidate entry is "label,table,key1,key2,..." and yields a query for key groups
		/// that occur more than once. For "…,A107,A10701,A10702" the SQL is "select
		/// A10701,A10702,count(*) from A107 group by A10701,A10702 having count(*)&gt;1". Each
		/// result lands in the returned DataSet as a table named after str[1].
		/// </summary>
		private DataSet ValidateOldData(Context context)
		{
			DataSet ds = new DataSet();

			//以下是检质老数据
			for (int i=0;i<oldValidate.Length;i++){
				string[] str = oldValidate[i].Split(",".ToCharArray());
				string sql = "select ";
				// The columns start at index 2; index 0 is the label and is not used in the SQL.
				for (int j=2;j<str.Length;j++) sql = sql + str[j] + ",";
				sql = sql + "count(*) from " + str[1] + " group by ";
				for (int j=2;j<str.Length;j++){
					if (j>2) sql +=  ",";
					sql += str[j];
				}
				sql += " having count(*)>1";

				IDbCommand command = context.GetCommand();
				this.currentSql = sql;
				command.CommandText = sql;
				context.db.Fill(command,ds,str[1],false);
			}
			return ds;
		}

		/// <summary>
		/// Each toExt entry is "source:mode:ext table:key column:sort column:select list". Source
		/// may be a bracketed subquery with an alias, and the sort column may be empty. The source
		/// rows are sorted by key and grouped into one list of dictionaries per employee, and each
		/// group is saved through ExtProperty. Splitting on ':' means no part may contain a colon.
		/// </summary>
		private void Ext(Context context)
		{
			IDbConnection srcConn = srcDB.getConnection();
			IDbCommand srcComm = srcDB.getCommand();
			srcComm.Connection = srcConn;
			srcConn.Open();		

			//以下是导入老数据
			for (int i=0;i<toExt.Length;i++){
				string[] source = toExt[i].Split(":".ToCharArray());
				ExtTable extTable = new ExtTable(source[2],context);

				//先从老数据库中拷贝ext变量.按employee结构添加,并且添加到EmployeeFix表中
				string sql = "select " + source[3];
				sql += "," + source[5];
				sql += " from " + source[0];
				this.currentSql = sql;
				srcComm.CommandText = sql;

				DataSet ds1 = new DataSet();
				ArrayList al2 =null;
				if (srcDB.Fill(srcComm,ds1,source[0],false)>0){
					string o = source[3];
					// The second sort key is the alias from the select list, e.g. "A10701,rq";
					// with an empty entry the rows are ordered by key only.
					if (source[4]!="") o += "," + source[4];

					// An empty filter keeps every row, so this only sorts.
					DataRow[] dr = ds1.Tables[0].Select("",o);
					int emp_id0 = 0;

					for (int j=0;j<dr.Length;j++){
						// Adding baseId gives the same emp_id that Main computed with
						// convert(int,...)+baseId, e.g. key 12 with baseId 30000 gives 30012.
						int emp_idi = int.Parse(dr[j][0].ToString()) + baseId;
						if (emp_idi!=emp_id0){
							// emp_id0 starts at 0 as a no-group marker, so the first row only
							// opens a group; every later key change saves the finished group
							// before a new one starts.
							if (emp_id0!=0){
								//先拷贝结构
								ExtProperties extProperties = new ExtProperties(emp_id0,context);
								ExtProperty extProperty = new ExtProperty(extProperties,extTable,context);

								//再拷贝记录
								if (source[1]=="C"){
									// Mode "C" hands the whole group over in one call; any other
									// mode ("A" in toExt) passes the rows one at a time to
									// AcceptSingleListDictionaryIfNotExist.
									extProperty.AcceptListDictionaryArray((ListDictionary[])al2.ToArray(typeof(ListDictionary)),context);
								}
								else{
									for (int k=0;k<al2.Count;k++)
										extProperty.AcceptSingleListDictionaryIfNotExist((ListDictionary)al2[k],context);
								}

								extProperty.SaveDirect(context);								
							}

							al2 = new ArrayList();
							emp_id0 = emp_idi;							
						}
						
						// Keys are the result's column names, meaning the key column's own name
						// plus the aliases from the select list.
						ListDictionary dict = new ListDictionary();
						for (int w=0;w<ds1.Tables[0].Columns.Count;w++){
							dict[ds1.Tables[0].Columns[w].ColumnName] = dr[j][w];
						}
						al2.Add(dict);
					}

					//先拷贝结构
					ExtProperties ep1 = new ExtProperties(emp_id0,context);
					ExtProperty ex01 = new ExtProperty(ep1,extTable,context);

					//再拷贝记录
					if (source[1]=="C"){
						ex01.AcceptListDictionaryArray((ListDictionary[])al2.ToArray(typeof(ListDictionary)),context);
					}
					else{
						for (int k=0;k<al2.Count;k++)
							ex01.AcceptSingleListDictionaryIfNotExist((ListDictionary)al2[k],context);
					}

					ex01.SaveDirect(context);		
				}
			}

			srcConn.Close();
		}

		/// <summary>
		/// Runs eight string.Format templates in order. The placeholders are {0} dept_id, {1} and
		/// {2} the current date, {3} the last day of the current month, {4}
		/// TimeController.MaxDate() and {5} baseId. Employees go into employeefix from A102 (etype
		/// 1) and A501 (etype 3, sec_id 999). Sections are added from D101 plus the fixed ids 999
		/// and 1000, and then the unfix rows are created. Finally departmentfix.end_date is set to
		/// the month's last day. The EmployeeUnFix copy reads employeefix, so it must follow the
		/// two employee inserts.
		/// </summary>
		private void Main(Context context)
		{
			//导入部门
			string [] sqlstrs = new string[]{
				@"insert into employeefix
							(
							emp_id,dept_id,etype_id,
							efc02,sec_id,efc11,efc00,emp_name,
							efc01,efd00,efc12,efc13,efc03,efd01,efd05,efc14,efd03,
							efn03,efc05,efn04,bgn_date,implement_date,end_date,disable_date
							)
							select 
							convert(int,a10201)+{5},{0},1
							,a10201
							,a10202
							,a10203
							,a10204
							,a10205
							,a10206
							,a10207
							,a10208
							,a10209
							,a10210
							,a10211
							,a10212
							,a10213
							,a10214
							,A10215
							,A10217
							,A10219
							,{1}
							,{2}
							,{3}
							,{4}
							from A102",

				@"insert into employeefix 
							(
							emp_id,dept_id,sec_id,etype_id,
							efc02,emp_name,efc05,efd00,efd01,efc04,efn03,efc08,efc07,
							efd02,efa01,efa00,efn01,bgn_date,implement_date,end_date,disable_date
							)
							select 
							convert(int,a50101)+{5},{0},999,3
							,a50101
							,a50103
							,a50104
							,a50105
							,a50106
							,a50107
							,a50108
							,a50109
							,a50110
							,a50111
							,a50112
							,a50113
							,a50122
							,{1}
							,{2}
							,{3}
							,{4}
							from a501
							",

				@"insert into [Section]
							(
							sec_id,
							sec_name,
							dept_id,
							sec_super,
							bgn_date,
							implement_date,
							end_date,
							disable_date
							)
							select distinct D10101,D10102,{0},0
							,{1}
							,{2}
							,{3}
							,{4}
							from D101
							",

				@"insert into [Section]
							(
							sec_id,
							sec_name,
							dept_id,
							sec_super,
							bgn_date,
							implement_date,
							end_date,
							disable_date
							)
							values(999,'离退休',{0},0
							,{1}
							,{2}
							,{3}
							,{4}
							)",

				@"insert into [Section]
							(
							sec_id,
							sec_name,
							dept_id,
							sec_super,
							bgn_date,
							implement_date,
							end_date,
							disable_date
							)
							values(1000,'其他',{0},0
							,{1}
							,{2}
							,{3}
							,{4}
							)",

				@"insert into EmployeeUnFix (emp_id,
							bgn_date,
							implement_date,
							end_date,
							disable_date
							)
							select emp_id,bgn_date,
							implement_date,
							end_date,
							disable_date from employeefix;
							",

				@"insert into DepartmentUnFix (dept_id,
							bgn_date,
							implement_date,
							end_date,
							disable_date
							)
							values({0},{1},{2},{3},{4})
							",

				@"update departmentfix set end_date={3} where dept_id={0}"
			};

			foreach (string s1 in sqlstrs){
                // The argument array is rebuilt for each template, so the current date is read
                // again for every statement.
                object[] os = new object[]{
					dept_id
					,context.db.DBString(TimeController.CurrentDate(context))
					,context.db.DBString(TimeController.CurrentDate(context))
					,context.db.DBString(Fetch.Common.PowerTools.LastDayOfMonth(TimeController.CurrentDate(context)))
					,context.db.DBString(TimeController.MaxDate())
					,baseId
				};
                // The templates hold no braces other than the placeholders, which string.Format
                // would reject.
                string s = string.Format(s1,os);
				currentSql = s;
				context.ExecuteNonQuery(s);
			}
		}

		/// <summary>
		/// For each year n from 1993 up to the year before the current date, inserts one
		/// Ext_考核结果历史记录 row per A118 row. Both sort_index and khnd are set to n, and kaohe is set
		/// to character n-1993+1 of A11806. For 1995 that is substring(A11806,3,1). If the current
		/// year is 1993 or earlier, no rows are inserted, but the delete below still runs.
		/// </summary>
		public void KH(Context context)
		{
			DateTime time = TimeController.CurrentDate(context);
			//考核结果
			string strkh = "insert into Ext_考核结果历史记录\r\n"
				+ "\t\t\t\t\t\t\t(\r\n"
				+ "\t\t\t\t\t\t\temp_id,\r\n"
				+ "\t\t\t\t\t\t\tsort_index,      \r\n"
				+ "\t\t\t\t\t\t\tkhnd,              --日期\r\n"
				+ "\t\t\t\t\t\t\tkaohe,             --考核结果\r\n"
				+ "\t\t\t\t\t\t\timplement_date,\r\n"
				+ "\t\t\t\t\t\t\tdisable_date\r\n"
				+ "\t\t\t\t\t\t\t)\r\n"
				+ "\t\t\t\t\t\t\tselect convert(int,A11801)+{4},{0},{0},substring(A11806,{1},1),{2},{3}  from A118\r\n"
				+ "\t\t\t\t\t\t\t";

			for (int n=1993;n<time.Year;n++){
				// The arguments are {0} year, {1} character position, {2} current date, {3}
				// MaxDate and {4} baseId, so emp_id = A11801 + baseId as in Main.
				string s = string.Format(strkh,new object[]{n,n-1993+1,context.db.DBString(time),context.db.DBString(TimeController.MaxDate()),baseId});
				currentSql = s;
				context.ExecuteNonQuery(s);
			}

			// Deletes this table's rows joined to employeefix by emp_id whose efd01 year is after
			// 1993 and later than khnd, so only years from that year on remain.
			string sdel2 = context.db.DeleteStatment("Ext_考核结果历史记录","employeefix","employeefix.emp_id=Ext_考核结果历史记录.emp_id","year(efd01)>1993 and year(efd01) > khnd");
			currentSql = sdel2;
			context.ExecuteNonQuery(sdel2);
		}

		/// <summary>
		/// Each ElseUpdate entry is "table|set clause|from|where", and the from part may be empty.
		/// The entries run in array order, so a later entry overwrites the same columns, as the
		/// three efa19 updates do. The efn17 update that counts kaohe=6 rows relies on KH having
		/// run first.
		/// </summary>
		private void Else(Context context)
		{
			for (int i=0;i<ElseUpdate.Length;i++)
			{
				string[] s = ElseUpdate[i].Split("|".ToCharArray());
                string tableName = s[0];
                string from = s[2];
                string where = s[3];
                string set = s[1];
                // The split parts go to UpdateStatement in the order table, from, where, set,
                // which differs from their order in the entry.
                string s1 = context.db.UpdateStatement(tableName,from,where,set);
                // The result is formatted twice. In the last entry "{{0}}" becomes "{0}" after the
                // first pass and then baseId after the second, e.g. "+{{0}}" → "+{0}" → "+30000".
                // Entries without braces pass through both unchanged.
                s1 = string.Format(s1, dept_id);
                currentSql = string.Format(s1, baseId);
				context.ExecuteNonQuery(currentSql);
			}
		}

		/// <summary>
		/// Sets nulls to 0 in fixed column ranges of employeefix (efa00–19, efn00–19) and
		/// employeeunfix (eun00–19, eua00–79) in one batch. It runs last, so only values no earlier
		/// step filled become 0. It does not update currentSql.
		/// </summary>
		private void Tail(Context context)
		{
			//null -> 0
			string strnull = "\r\n"
				+ "update  employeefix set  efa00 = 0 where efa00 is null ;\r\n"
				+ "update  employeefix set  efa01 = 0 where efa01 is null ;\r\n"
				+ "update  employeefix set  efa02 = 0 where efa02 is null ;\r\n"
				+ "update  employeefix set  efa03 = 0 where efa03 is null ;\r\n"
				+ "update  employeefix set  efa04 = 0 where efa04 is null ;\r\n"
				+ "update  employeefix set  efa05 = 0 where efa05 is null ;\r\n"
				+ "update  employeefix set  efa06 = 0 where efa06 is null ;\r\n"
				+ "update  employeefix set  efa07 = 0 where efa07 is null ;\r\n"
				+ "update  employeefix set  efa08 = 0 where efa08 is null ;\r\n"
				+ "update  employeefix set  efa09 = 0 where efa09 is null ;\r\n"
				+ "update  employeefix set  efa10 = 0 where efa10 is null ;\r\n"
				+ "update  employeefix set  efa11 = 0 where efa11 is null ;\r\n"
				+ "update  employeefix set  efa12 = 0 where efa12 is null ;\r\n"
				+ "update  employeefix set  efa13 = 0 where efa13 is null ;\r\n"
				+ "update  employeefix set  efa14 = 0 where efa14 is null ;\r\n"
				+ "update  employeefix set  efa15 = 0 where efa15 is null ;\r\n"
				+ "update  employeefix set  efa16 = 0 where efa16 is null ;\r\n"
				+ "update  employeefix set  efa17 = 0 where efa17 is null ;\r\n"
				+ "update  employeefix set  efa18 = 0 where efa18 is null ;\r\n"
				+ "update  employeefix set  efa19 = 0 where efa19 is null ;\r\n"
				+ "update  employeefix set  efn00 = 0 where efn00 is null ;\r\n"
				+ "update  employeefix set  efn01 = 0 where efn01 is null ;\r\n"
				+ "update  employeefix set  efn02 = 0 where efn02 is null ;\r\n"
				+ "update  employeefix set  efn03 = 0 where efn03 is null ;\r\n"
				+ "update  employeefix set  efn04 = 0 where efn04 is null ;\r\n"
				+ "update  employeefix set  efn05 = 0 where efn05 is null ;\r\n"
				+ "update  employeefix set  efn06 = 0 where efn06 is null ;\r\n"
				+ "update  employeefix set  efn07 = 0 where efn07 is null ;\r\n"
				+ "update  employeefix set  efn08 = 0 where efn08 is null ;\r\n"
				+ "update  employeefix set  efn09 = 0 where efn09 is null ;\r\n"
				+ "update  employeefix set  efn10 = 0 where efn10 is null ;\r\n"
				+ "update  employeefix set  efn11 = 0 where efn11 is null ;\r\n"
				+ "update  employeefix set  efn12 = 0 where efn12 is null ;\r\n"
				+ "update  employeefix set  efn13 = 0 where efn13 is null ;\r\n"
				+ "update  employeefix set  efn14 = 0 where efn14 is null ;\r\n"
				+ "update  employeefix set  efn15 = 0 where efn15 is null ;\r\n"
				+ "update  employeefix set  efn16 = 0 where efn16 is null ;\r\n"
				+ "update  employeefix set  efn17 = 0 where efn17 is null ;\r\n"
				+ "update  employeefix set  efn18 = 0 where efn18 is null ;\r\n"
				+ "update  employeefix set  efn19 = 0 where efn19 is null ;\r\n"
				+ "update  employeeunfix set  eun00 = 0 where eun00 is null ;\r\n"
				+ "update  employeeunfix set  eun01 = 0 where eun01 is null ; \r\n"
				+ "update  employeeunfix set  eun02 = 0 where eun02 is null ;\r\n"
				+ "update  employeeunfix set  eun03 = 0 where eun03 is null ;\r\n"
				+ "update  employeeunfix set  eun04 = 0 where eun04 is null ;\r\n"
				+ "update  employeeunfix set  eun05 = 0 where eun05 is null ;\r\n"
				+ "update  employeeunfix set  eun06 = 0 where eun06 is null ;\r\n"
				+ "update  employeeunfix set  eun07 = 0 where eun07 is null ;\r\n"
				+ "update  employeeunfix set  eun08 = 0 where eun08 is null ;\r\n"
				+ "update  employeeunfix set  eun09 = 0 where eun09 is null ;\r\n"
				+ "update  employeeunfix set  eun10 = 0 where eun10 is null ;\r\n"
				+ "update  employeeunfix set  eun11 = 0 where eun11 is null ;\r\n"
				+ "update  employeeunfix set  eun12 = 0 where eun12 is null ;\r\n"
				+ "update  employeeunfix set  eun13 = 0 where eun13 is null ;\r\n"
				+ "update  employeeunfix set  eun14 = 0 where eun14 is null ;\r\n"
				+ "update  employeeunfix set  eun15 = 0 where eun15 is null ;\r\n"
				+ "update  employeeunfix set  eun16 = 0 where eun16 is null ;\r\n"
				+ "update  employeeunfix set  eun17 = 0 where eun17 is null ;\r\n"
				+ "update  employeeunfix set  eun18 = 0 where eun18 is null ;\r\n"
				+ "update  employeeunfix set  eun19 = 0 where eun19 is null ;\r\n"
				+ "update  employeeunfix set  eua00 = 0 where eua00 is null ;\r\n"
				+ "update  employeeunfix set  eua01 = 0 where eua01 is null ;\r\n"
				+ "update  employeeunfix set  eua02 = 0 where eua02 is null ;\r\n"
				+ "update  employeeunfix set  eua03 = 0 where eua03 is null ;\r\n"
				+ "update  employeeunfix set  eua04 = 0 where eua04 is null ;\r\n"
				+ "update  employeeunfix set  eua05 = 0 where eua05 is null ;\r\n"
				+ "update  employeeunfix set  eua06 = 0 where eua06 is null ;\r\n"
				+ "update  employeeunfix set  eua07 = 0 where eua07 is null ;\r\n"
				+ "update  employeeunfix set  eua08 = 0 where eua08 is null ;\r\n"
				+ "update  employeeunfix set  eua09 = 0 where eua09 is null ;\r\n"
				+ "update  employeeunfix set  eua10 = 0 where eua10 is null ;\r\n"
				+ "update  employeeunfix set  eua11 = 0 where eua11 is null ;\r\n"
				+ "update  employeeunfix set  eua12 = 0 where eua12 is null ;\r\n"
				+ "update  employeeunfix set  eua13 = 0 where eua13 is null ;\r\n"
				+ "update  employeeunfix set  eua14 = 0 where eua14 is null ;\r\n"
				+ "update  employeeunfix set  eua15 = 0 where eua15 is null ;\r\n"
				+ "update  employeeunfix set  eua16 = 0 where eua16 is null ;\r\n"
				+ "update  employeeunfix set  eua17 = 0 where eua17 is null ;\r\n"
				+ "update  employeeunfix set  eua18 = 0 where eua18 is null ;\r\n"
				+ "update  employeeunfix set  eua19 = 0 where eua19 is null ;\r\n"
				+ "update  employeeunfix set  eua20 = 0 where eua20 is null ;\r\n"
				+ "update  employeeunfix set  eua21 = 0 where eua21 is null ;\r\n"
				+ "update  employeeunfix set  eua22 = 0 where eua22 is null ;\r\n"
				+ "update  employeeunfix set  eua23 = 0 where eua23 is null ;\r\n"
				+ "update  employeeunfix set  eua24 = 0 where eua24 is null ;\r\n"
				+ "update  employeeunfix set  eua25 = 0 where eua25 is null ;\r\n"
				+ "update  employeeunfix set  eua26 = 0 where eua26 is null ;\r\n"
				+ "update  employeeunfix set  eua27 = 0 where eua27 is null ;\r\n"
				+ "update  employeeunfix set  eua28 = 0 where eua28 is null ;\r\n"
				+ "update  employeeunfix set  eua29 = 0 where eua29 is null ;\r\n"
				+ "update  employeeunfix set  eua30 = 0 where eua30 is null ;\r\n"
				+ "update  employeeunfix set  eua31 = 0 where eua31 is null ;\r\n"
				+ "update  employeeunfix set  eua32 = 0 where eua32 is null ;\r\n"
				+ "update  employeeunfix set  eua33 = 0 where eua33 is null ;\r\n"
				+ "update  employeeunfix set  eua34 = 0 where eua34 is null ;\r\n"
				+ "update  employeeunfix set  eua35 = 0 where eua35 is null ;\r\n"
				+ "update  employeeunfix set  eua36 = 0 where eua36 is null ;\r\n"
				+ "update  employeeunfix set  eua37 = 0 where eua37 is null ;\r\n"
				+ "update  employeeunfix set  eua38 = 0 where eua38 is null ;\r\n"
				+ "update  employeeunfix set  eua39 = 0 where eua39 is null ;\r\n"
				+ "update  employeeunfix set  eua40 = 0 where eua40 is null ;\r\n"
				+ "update  employeeunfix set  eua41 = 0 where eua41 is null ;\r\n"
				+ "update  employeeunfix set  eua42 = 0 where eua42 is null ;\r\n"
				+ "update  employeeunfix set  eua43 = 0 where eua43 is null ;\r\n"
				+ "update  employeeunfix set  eua44 = 0 where eua44 is null ;\r\n"
				+ "update  employeeunfix set  eua45 = 0 where eua45 is null ;\r\n"
				+ "update  employeeunfix set  eua46 = 0 where eua46 is null ;\r\n"
				+ "update  employeeunfix set  eua47 = 0 where eua47 is null ;\r\n"
				+ "update  employeeunfix set  eua48 = 0 where eua48 is null ;\r\n"
				+ "update  employeeunfix set  eua49 = 0 where eua49 is null ;\r\n"
				+ "update  employeeunfix set  eua50 = 0 where eua50 is null ;\r\n"
				+ "update  employeeunfix set  eua51 = 0 where eua51 is null ;\r\n"
				+ "update  employeeunfix set  eua52 = 0 where eua52 is null ;\r\n"
				+ "update  employeeunfix set  eua53 = 0 where eua53 is null ;\r\n"
				+ "update  employeeunfix set  eua54 = 0 where eua54 is null ;\r\n"
				+ "update  employeeunfix set  eua55 = 0 where eua55 is null ;\r\n"
				+ "update  employeeunfix set  eua56 = 0 where eua56 is null ;\r\n"
				+ "update  employeeunfix set  eua57 = 0 where eua57 is null ;\r\n"
				+ "update  employeeunfix set  eua58 = 0 where eua58 is null ;\r\n"
				+ "update  employeeunfix set  eua59 = 0 where eua59 is null ;\r\n"
				+ "update  employeeunfix set  eua60 = 0 where eua60 is null ;\r\n"
				+ "update  employeeunfix set  eua61 = 0 where eua61 is null ;\r\n"
				+ "update  employeeunfix set  eua62 = 0 where eua62 is null ;\r\n"
				+ "update  employeeunfix set  eua63 = 0 where eua63 is null ;\r\n"
				+ "update  employeeunfix set  eua64 = 0 where eua64 is null ;\r\n"
				+ "update  employeeunfix set  eua65 = 0 where eua65 is null ;\r\n"
				+ "update  employeeunfix set  eua66 = 0 where eua66 is null ;\r\n"
				+ "update  employeeunfix set  eua67 = 0 where eua67 is null ;\r\n"
				+ "update  employeeunfix set  eua68 = 0 where eua68 is null ;\r\n"
				+ "update  employeeunfix set  eua69 = 0 where eua69 is null ;\r\n"
				+ "update  employeeunfix set  eua70 = 0 where eua70 is null ;\r\n"
				+ "update  employeeunfix set  eua71 = 0 where eua71 is null ;\r\n"
				+ "update  employeeunfix set  eua72 = 0 where eua72 is null ;\r\n"
				+ "update  employeeunfix set  eua73 = 0 where eua73 is null ;\r\n"
				+ "update  employeeunfix set  eua74 = 0 where eua74 is null ;\r\n"
				+ "update  employeeunfix set  eua75 = 0 where eua75 is null ;\r\n"
				+ "update  employeeunfix set  eua76 = 0 where eua76 is null ;\r\n"
				+ "update  employeeunfix set  eua77 = 0 where eua77 is null ;\r\n"
				+ "update  employeeunfix set  eua78 = 0 where eua78 is null ;\r\n"
				+ "update  employeeunfix set  eua79 = 0 where eua79 is null ;\r\n"
				+ "\r\n";
			context.ExecuteNonQuery(strnull);
		}
		

		/// <summary>
		/// Runs the whole import once per constructed object; a unit marked as read is skipped
		/// silently.
		/// </summary>
		public void Execute(Context context)
		{
			if (readed) return;

			// The truncation happens before the transaction starts, separately from the steps
			// below.
			ClearOldTable(context);

			context.BeginTrans();
			try{
				//导入老数据库
				ImportOldData(context);

				//入主表
				Main(context);
				
				//入Ext表
				KH(context);

				//入其他需要特殊处理的表
				Ext(context);

				// Runs after KH because some of its updates count rows that KH inserted.
				Else(context);

				//收尾
				Tail(context);

				// Nothing is committed unless every step succeeded.
				context.Commit();
			}
			catch(Exception err){
				context.Rollback();
				// The message carries the unit name and the last SQL stored in currentSql, and the
				// original exception is kept as the inner one. Steps that don't record their
				// statements, such as Tail and the row writes in ImportOldData, show the
				// previously recorded SQL instead.
				throw new Exception("接受" + this.dept_name + "数据库错误" + "\r\n" + currentSql,err);
			}
		}
		/// <summary>
		/// The Access source database, created in the constructor; ImportOldData and Ext each open
		/// and close their own connection from it.
		/// </summary>
		Fetch.DatabaseAccess.DB srcDB;
		/// <summary>
		/// Read from A101 in the constructor and used only in error messages.
		/// </summary>
		private string dept_name;

		/// <summary>
		/// The offset added to every imported employee key; 0 when employeefix was empty at
		/// construction.
		/// </summary>
		private int baseId = 0;
		/// <summary>
		/// The departmentfix id matched by the unit code; used as {0} in Main and in the first
		/// format pass in Else.
		/// </summary>
		private int dept_id=0;

		/// <summary>
		/// True when the unit already had employees at construction, which makes Execute do
		/// nothing.
		/// </summary>
		private bool readed = false;

		/// <summary>
		/// The latest statement text, kept for the exception message in Execute.
		/// </summary>
		private string currentSql;

		//用来转移老的数据
		private string[] oldTables = {
				"A101",
				"A102",
				"A103",
				"A104",
				"A105",
				"A106",
				"A109",
				"A110",
				"A111",
				"A118",
				"A122",
				"A123",
				"A124",
				"A212",
				"A501",
				"A603",
				"D101"
		};

		//用来验证老的数据
		private string[] oldValidate = {
			"职务历史记录,A107,A10701,A10702",
			"技术等级历史记录,A108,A10801,A10802",
			"奖励历史记录,A112,A11201,A11202",
			"处分历史记录,A113,A11301,A11302",
			"学历历史记录,A114,A11401,A11402",
			"浮动工资历史记录,A115,A11501,A11502",
			"特殊岗位津,A116,A11601,A11602",
			"特殊工资变动历史记录,A121,A12101,A12103",
			"一年优晋升历史记录,A125,A12501,A12502",
			"降级处分历史记录,A126,A12601,A12602",
			"工改前职务历史记录,A213,A21301,A21302",
			"军队转业人员职务历史记录,A214,A21401,A21405",
			"调进人员行政职务历史记录,A216,A21601,A21604",
			"历次增加离退休费,A502,A50201,A50202",
			"补发补扣历史记录,A602,A60201,A60206",
			"补发补扣历史记录,A605,A60501,A60506"
	};

		//用来转移ext数据
		//老表名:类型:新表名:排序字段1:排序字段2:数据串
		//类型:C多条,A一条
		//数据串中的别名固定了
		private string[] toExt = {
			"A107:C:职务历史记录:A10701:rq:A10702 as rq,A10703 as zwmc,A10704 as zw,A10705 as bdyy",
			"A108:C:行政技术工人技术等级历史记录:A10801:rq:A10802 as rq,A10803 as jsdj",
			"A109:C:A109:A10901::A10902 as A10902,A10903 as A10903,A10904 as A10904,A10905 as A10905,A10906 as A10906,A10907 as A10907,A10908 as A10908,A10909 as A10909",
			"A110:C:A109:A11001::A11002 as A10902,A11003 as A10903,A11004 as A10904,A11005 as A10907,A11006 as A10908,A11007 as A10909",
			"A111:C:A109:A11101::A11102 as A10902,A11103 as A10904,A11104 as A10907,A11105 as A10908,A11106 as A10909",
			"A112:C:奖励历史记录:A11201:rq:A11202 as rq,A11203 as jiangli",
			"A113:C:处分历史记录:A11301:rq:A11302 as rq,A11303 as chufen",
			"A114:C:学历历史记录:A11401:rq:A11403 as rq,A11402 as xl,A11404 as nx",
			"A115:C:浮动工资历史记录:A11501:rq:A11502 as rq,A11503 as gzdc,A11504 as zgdnx,A11505 as senx",
			"(Select A11601,A11602,sum(A11603) as A11603 from A116 group by A11601,A11602) as A116:C:特殊岗位津贴:A11601:jtdm:A11602 as jtdm,A11603 as je",
			"A121:C:特殊工资变动历史记录:A12101:rq:A12103 as rq,A12102 as gzbddc",
			"A125:C:一年优晋升历史记录:A12501:nf:A12502 as nf",
			"A126:C:降级处分历史记录:A12601:rq:A12602 as rq,A12603 as zdzbs",
			"A213:A:职务历史记录:A21301:rq:A21304 as rq,A21302 as zwmc,A21303 as zw",
			"A214:C:军队转业人员职务历史记录:A21401:rq:A21405 as rq,A21402 as jgdz,A21403 as jyjsdz,A21404 as wzgbdz,A21406 as jyzwgzdc,A21407 as zwbdyy",
			"A216:A:职务历史记录:A21601:rq:A21604 as rq,A21602 as zwmc,A21603 as zw,A21605 as bdyy",
			"(select A50201,A50202,sum(A50203) as A50203 from A502 group by A50201,A50202) as A502:C:历次增加离退休费:A50201:dm:A50202 as dm,A50203 as je",
			"(select A60201,A60206,sum(A60204) as A60204,sum(A60205) as A60205,max(A60207) as A60207 from A602 group by A60201,A60206) as A602:A:补发补扣历史记录:A60201:rq:A60206 as rq,A60204 as bfje,A60205 as bkje,A60207 as bz",
			"(select A60501,A60506,sum(A60504) as A60504,sum(A60505) as A60505,max(A60507) as A60507 from A605 group by A60501,A60506) as A605:A:补发补扣历史记录:A60501:rq:A60506 as rq,A60504 as bfje,A60505 as bkje,A60507 as bz"
		};

		//一个表改了好几个字段的导入办法
		private string[] ElseUpdate = {
			//补发补扣
			"Ext_补发补扣历史记录|bfje=0||bfje is null",
			"Ext_补发补扣历史记录|bkje=0||bkje is null",
			//calss的处理
			"employeefix|efc09=Code|Enum_离退休职级代码|etype_id=3  and efc08 =Text",
			"employeefix|efc18=Code|enum_离退休类别|efc18 is null and etype_id=3 and efc07=Text",
			//基础工资等级的设置
			"employeeunfix|eun02=a.gl|(select emp_id,A11813 as 'gl',A11814 as 'nx' from employeefix ,A118 where efc02=a11801) as a|employeeunfix.emp_id=a.emp_id",
			//薪级暂定为基础工资级别
			"employeefix|efn09=A11814,efn17=A11814|A118|efc02=a11801 and a11814>0",

			"employeefix|efn17=efn09-p.KH|(select emp_id,count(id) as 'KH' from Ext_考核结果历史记录 where kaohe=6 group by emp_id) as p|p.emp_id=employeefix.emp_id and efn09>KH",

			"employeefix|efa06=A21202 |A212|efc02=A21201",

			//一档,二档,三档
			"employeefix|efd06=a10908|A109|efc02=a10901 and a10907='09'",
			"employeefix|efd06=a11006|a110|efc02=a11001 and a11005='09'",
			"employeefix|efd06=a11105|a111|efc02=a11101 and a11104='09'",

			//厅局待遇
			"employeefix|efn01=A10607|A106|efc02=A10601 ",
			"employeefix|efn01=A12207|A122|efc02=A12201",
			"employeefix|efn01=A12307|A123|efc02=A12301",
			"employeefix|efn01=A12407|A124|efc02=A12401",

			//离退休费月数
			"employeeunfix|eua13=a60302,eua51=a60302,eua14=a60303,eua52=a60303|(select emp_id,a60302,a60303 from employeefix  ,(select * from a603) as p where efc02=a60301) as p|p.emp_id=employeeunfix.emp_id ",

			//工作时间
			"employeefix|efn18=a10904|(select a.* from A109 as a ,(select a10901,min(A10902) as rq from A109 group by a10901  ) as p where a.a10901=p.a10901 and a.a10902=p.rq) as p|efc02=a10901 and efc00='1'",
			"employeefix|efn18=a11004|(select a.* from a110 as a ,(select a11001,min(a11002) as rq from A110 group by a11001  ) as p where a.a11001=p.a11001 and a.a11002=p.rq) as p|efc02=a11001 and efc00='4'",
			"employeefix|efn18=A11103|(select a.* from A111 as a ,(select A11101,min(A11102) as rq from A111 group by A11101  ) as p where a.A11101=p.A11101 and a.A11102=p.rq) as p|efc02=A11101 and efc00='5'",

			//提职
			"employeefix|efa19=a10315|A103,employeefix|efc02=a10301",

			//提级
			"employeefix|efa19=A10411|A104,employeefix|efc02=A10401",

			//离校年月
			"employeefix|efa19=A10509|A105,employeefix|efc02=A10501",

			//离退时增加
			"employeeunfix|\t\t eua02=A50114 \r\n"
				+ "\t\t\t\t\t\t\t\t ,eua00=A50115\r\n"
				+ "\t\t\t\t\t\t\t\t ,eua01=A50116\r\n"
				+ "\t\t\t\t\t\t\t\t ,eua22=A50117\r\n"
				+ "\t\t\t\t\t\t\t\t ,eua03=A50118\r\n"
				+ "\t\t\t\t\t\t\t\t ,eua15=A50119\r\n"
				+ "\t\t\t\t\t\t\t\t ,eua05=A50120\r\n"
				+ "\t\t\t\t\t\t\t\t ,eua04=A50121\r\n"
				+ "\t\t\t\t\t\t\t\t ,eua10=A50123\r\n"
				+ "\t\t\t\t\t\t\t\t ,eua08=A50125\r\n"
				+ "\t\t\t\t\t\t\t\t ,eua07=A50126\r\n"
				+ "\t\t\t\t\t\t\t\t ,eua09=A50127\r\n"
				+ "\t\t\t\t\t\t\t\t ,eua12=A50128\r\n"
				+ "\t\t\t\t\t\t\t\t ,eua13=A50129\r\n"
				+ "\t\t\t\t\t\t\t\t ,eua23=A50130\r\n"
				+ "\t\t\t\t\t\t\t\t ,eua14=A50131\r\n"
				+ "\t\t\t\t\t\t\t\t ,eua11=A50132\r\n"
				+ "\t\t\t\t\t\t\t\t |A501|emp_id=convert (int,A50101)+{{0}}"
		};
	}
}
