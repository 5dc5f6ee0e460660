/*
 * Matches salary-system employee, department and section rows against HR records and returns a
 * DataSet of Emp, matchtmp, Dept and Sec tables that pair each source id with a matched id.
 * BuildDataSet lays out those tables. SelfMatch fills them with identity pairs without any query,
 * while Match queries the database. For each employee, Match tries fourteen filter levels in
 * order: seven against current staff loaded once by GetEmp_curDept, then seven against earlier
 * records through matchOneFromHis. It stops at the first level that returns any row; a unique full
 * match goes straight into Emp, other candidates go to matchtmp, and an employee with none gets an
 * unmatched Emp row.
 */
using System;
using System.Data;
using DataTable = System.Data.DataTable;
using System.Collections;

using Salary.Common;
using Salary.Common.Context;
using Salary.Common.Time;
using Salary.Common.Field;
using Salary.DataConfig;
using Salary.Common.DataSqlHelper;
using Salary.DataAccess;

using Fetch.Common;

namespace Special.Lanlefen
{
	/// <summary>
	/// Implements IObjectMatch with the match columns and label set in the constructor. Besides
	/// those, instances keep only the history start date, so each call builds a fresh DataSet.
	/// </summary>
	public class EmployeeMatch : Salary.Feedback.DataAccess.IObjectMatch
	{
		#region IObjectMatch 成员
		private string[] matchCols;
		private string matchname;
		private DateTime MinDate;
		public string[] MatchCols
		{
			get{return matchCols;}
		}
		public string MatchName
		{
			get{return matchname;}
		}

		/// <summary>
		/// 按单位代码、人员编码、姓名、身份证匹配
		/// </summary>
		public EmployeeMatch()
		{
			// The order of these four names matters, because Match reads them by index as unit
			// code, person code, name and ID number.
			matchCols=new string[]{"dfc00","efc02","emp_name","efc05"};
			matchname="人员匹配";
			// Lower bound of the time window that matchOneFromHis searches.
			MinDate=new DateTime(1900,1,1);
		}

		/// <summary>
		/// Shared column list: it defines the first seven Emp columns and their _match twins, and
		/// it is the SELECT list in both queries, so position i here lines up with column i of a
		/// fetched row.
		/// </summary>
		private static string[] resultCols=
			new string[]{DataField.DeptID.FieldName,DataField.EmpID.FieldName,"dfc00",
							"efc02", "emp_name", "efc05","employeefix.end_date"};
		
		/// <summary>
		/// Emp gets 15 columns: the seven resultCols for the source side, seven _match copies for
		/// the matched side, then checked for the status text. Match writes object arrays into it
		/// by position, so this layout must stay in step with that code.
		/// </summary>
		private void BuildDataSet(DataSet result)
		{
			//hr.employee原EMPLOYEE表的字段结构
			DataTable dtEmployee=result.Tables.Add("Emp");
			        DataColumn deptId =dtEmployee.Columns.Add(resultCols[0],typeof(int));
        DataColumn empId=dtEmployee.Columns.Add(resultCols[1],typeof(int));
        dtEmployee.Columns.Add(resultCols[2],typeof(string));
        dtEmployee.Columns.Add(resultCols[3],typeof(string));
        dtEmployee.Columns.Add(resultCols[4],typeof(string));
        dtEmployee.Columns.Add(resultCols[5],typeof(string));
        dtEmployee.Columns.Add(resultCols[6],typeof(DateTime));

        dtEmployee.Columns.Add(resultCols[0]+"_match",typeof(int));
        DataColumn empIdMatch=dtEmployee.Columns.Add(resultCols[1]+"_match",typeof(int));
        dtEmployee.Columns.Add(resultCols[2]+"_match",typeof(string));
        dtEmployee.Columns.Add(resultCols[3]+"_match",typeof(string));
        dtEmployee.Columns.Add(resultCols[4]+"_match",typeof(string));
        dtEmployee.Columns.Add(resultCols[5]+"_match",typeof(string));
        dtEmployee.Columns.Add(resultCols[6]+"_match",typeof(DateTime));
        DataColumn dc=dtEmployee.Columns.Add("checked",typeof(string));

			// Cloned before Match sets the emp_id primary key on Emp, so matchtmp has no key and
			// can hold several candidate rows for one employee.
			DataTable dtMatch=dtEmployee.Clone();
			dtMatch.TableName="matchtmp";
			result.Tables.Add(dtMatch);
			
			// Dept and Sec pair each source id with its matched id, and 0 means no match.
			result.Tables.Add("Dept");
			result.Tables["Dept"].Columns.Add("dept_id",typeof(int));
			result.Tables["Dept"].Columns.Add("dept_id"+"_match",typeof(int));

			result.Tables.Add("Sec");
			result.Tables["Sec"].Columns.Add("dept_id",typeof(int));
			result.Tables["Sec"].Columns.Add("sec_id",typeof(int));
			result.Tables["Sec"].Columns.Add("dept_id"+"_match",typeof(int));
			result.Tables["Sec"].Columns.Add("sec_id"+"_match",typeof(int));
		}

		#region 自动匹配
		/// <summary>
		/// 返回自动匹配结果
		/// </summary>
		/// <returns></returns>
		public DataSet SelfMatch(Context context, DataTable EmpData, DataTable DeptData, DataTable SecData)
		{
			// Identity match with no database access: each employee, department and section is
			// paired with itself. Only emp_id and emp_id_match are set in Emp, its other columns
			// stay null, and matchtmp stays empty.
			DataSet result=new DataSet();
			BuildDataSet(result);
			DataTable dtResult=result.Tables["Emp"];

			//把工资系统人员信息抄进匹配结果
			DataRow irow;
			foreach(DataRow data in EmpData.Rows)
			{
				irow=dtResult.NewRow();
				irow["emp_id"]=data["emp_id"];
				irow["emp_id"+"_match"]=data["emp_id"];
				dtResult.Rows.Add(irow);
			}

			//抄部门
			int i;
			for(i=0;i<DeptData.Rows.Count;i++)
			{
				result.Tables["Dept"].Rows.Add(
					DeptData.Rows[i]["dept_id"],
					DeptData.Rows[i]["dept_id"]);
			}
			
			//抄班组
			int workDeptID,secID;
			for (i=0;i<SecData.Rows.Count;i++)
			{
				// int.Parse on the text form throws if dept_id or sec_id is not an integer.
				workDeptID=int.Parse(SecData.Rows[i]["dept_id"].ToString());
				secID=int.Parse(SecData.Rows[i]["sec_id"].ToString());
				result.Tables["Sec"].Rows.Add(workDeptID,secID,workDeptID,secID);
			}
			
			return result;
		}
		#endregion
		
		#region 开始匹配
		/// <summary>
		/// 开始匹配
		/// </summary>
		/// <param name="context"></param>
		public DataSet Match(Context context, DataTable EmpData, DataTable DeptData, DataTable SecData)
		{
			
			// Fills Emp with unique full matches and unmatched rows, matchtmp with every candidate
			// from the other levels, and Dept and Sec from lookups; the context is closed before
			// returning.
			DataSet result=new DataSet();
			BuildDataSet(result);
			DataTable dtResult=result.Tables["Emp"];
			DataTable matchtmp=result.Tables["matchtmp"];
			DataColumn workIDCol=dtResult.Columns[resultCols[1]];
			DataColumn workIDColMatch=dtResult.Columns[resultCols[1]+"_match"];
			DataColumn bCheck=dtResult.Columns["checked"];

			//首先对工资系统档案进行处理,
			//主索引在前,辅索引在后
			
			//WorkIDCol主索引
			dtResult.PrimaryKey=new DataColumn[]{workIDCol};
			// Equals 15 for the layout from BuildDataSet, and every row array built below has this
			// length. Because emp_id is now Emp's key, a second Emp row with the same emp_id
			// raises a constraint error.
			int fieldWide=dtResult.Columns.Count;

			//辅索引
			DataColumn[] aidColsSrc=new DataColumn[4];
			int i;
			DataColumn iCol;
			// aidColsSrc has four slots, one per match column, and a missing column stops the run
			// with an error.
			for(i=0;i<matchCols.Length;++i)
			{
				iCol=EmpData.Columns[matchCols[i]];
				if(iCol==null)
					throw new Exception("缺少匹配字段"+matchCols[i]);
				aidColsSrc[i]=iCol;
			}
			try 
			{
				// Making these four columns EmpData's key requires every combination to be unique
				// and non-null, so the (string) casts on name and ID below never meet DBNull. A
				// violation is rethrown with a not-unique message, and the caller's table keeps
				// this key afterwards.
				EmpData.PrimaryKey=aidColsSrc;
			}
			catch (Exception ex)
			{
				throw new Exception(ex.ToString()+"\r\n匹配字段不唯一");
			}
			//改动使用者空间
			ArrayList resultSrcIndex=new ArrayList();
			// Records which resultCols positions exist in EmpData; positions absent from it keep
			// the tohrinfo defaults in each row's ss0.
			for(i=0;i<resultCols.Length;++i)
			{
				DataColumn dc=EmpData.Columns[resultCols[i]];
				if(dc!=null)
					resultSrcIndex.Add(i);
			}
			//end


			//考虑匹配一个项的情况;
			object[] tohrinfo=new object[resultCols.Length];

			//初始化为当前日期，因为工资系统里面没有数据(也可能比较上月).
			tohrinfo[0]=0;
			// Template for the source side: ids 0, texts empty, date from TimeController. It also
			// fills the matched side of unmatched rows.
			tohrinfo[1]=0;
			tohrinfo[2]="";//dfc00
			tohrinfo[3]="";//efc02
			tohrinfo[4]="";//name
			tohrinfo[5]="";//idcard
			tohrinfo[6]=Salary.Common.Time.TimeController.CurrentDate(context);

			//查询当前部门
			string dfc00="";
			foreach(DataRow irow in EmpData.Rows)	
			{
				// Builds the IN list of quoted unit codes and skips any code whose quoted text
				// already occurs in the list, so current staff is fetched once for all units
				// instead of once per row.
				string idfc00=context.db.DBString(irow["dfc00"].ToString());
				if(dfc00.IndexOf(idfc00)>=0)
					continue;
				if(dfc00.Length!=0)
					dfc00+=",";
				dfc00+=idfc00;
			}
			DataTable WorkTable_now=GetEmp_curDept(context,dfc00);

			//使用者空间
			string[]infos=new string[]{"单位代码 人员编码 姓名 身份证 均相同",
										  "身份证 不同",
										  "姓名 不同",
										  "人员编码 不同",
										  "人员编码 身份证 不同",
										  "人员编码 姓名 不同",
										  "单位代码 人员编码 不同"};
			//end
			for(i=0;i<EmpData.Rows.Count;i++)
			{
				DataRow row=EmpData.Rows[i];

				//使用者空间：建立与工资系统人员相匹配的指针索引(ss0)
				object[] ss0=(object[])tohrinfo.Clone();
				foreach(int s in resultSrcIndex)
					ss0[s]=row[dtResult.Columns[s].ColumnName];
				//end 寻找匹配项目的条件(ss1..)
				string ss1=matchCols[0]+"='"+FilterText(row[matchCols[0]])+"' and ";
				ss1+=matchCols[1]+"='"+FilterText(row[matchCols[1]])+"' and ";
				ss1+=namestring2(matchCols[2],(string)row[matchCols[2]])+" and ";
				string ss3=ss1;
				// ss3 accepts the ID in its raw form or in the 15-character form from sfz18to15,
				// so an 18-character source ID still matches a record kept in the shorter form.
				ss3+=matchCols[3]+" in ('"+FilterText(sfz18to15((string)row[matchCols[3]]))+"','"+FilterText(row[matchCols[3]])+"')";
				string ss4=ss1;
				// ss4 is the level-1 filter, where the ID differs from both forms. The levels
				// below run in order and stop at the first that finds any row. Current-staff
				// levels 0 to 6 loosen one field at a time, where namestring1 means the name
				// differs and <> means the code differs. Levels 0' to 6' repeat the pattern
				// against earlier records with DBString quoting and a raw-ID comparison. Each
				// level passes infos[level] as the label stored in checked.
				ss4+=matchCols[3]+"<>'"+FilterText(sfz18to15((string)row[matchCols[3]]))+"' and "+matchCols[3]+"<>'"+FilterText(row[matchCols[3]])+"'";

				//Level 0
				if(matchOneFromCur(WorkTable_now,fieldWide,ss0,dtResult,
					matchtmp,ss3,infos[0]))
					continue;

				//level 1
				if(matchOneFromCur(WorkTable_now,fieldWide,ss0,dtResult,
					matchtmp,ss4,infos[1]))
					continue;

				//level 2
				if(matchOneFromCur(WorkTable_now,fieldWide,ss0,dtResult,
					matchtmp,matchCols[0]+"='"+FilterText(row[matchCols[0]])+"' and "+
					matchCols[1]+"='"+FilterText(row[matchCols[1]])+"' and "+
					namestring1(matchCols[2],(string)row[matchCols[2]])+" and "+
					matchCols[3]+" in ('"+FilterText(sfz18to15((string)row[matchCols[3]]))+"','"+FilterText(row[matchCols[3]])+"')",infos[2]))
					continue;

				//level 3
				if(matchOneFromCur(WorkTable_now,fieldWide,ss0,dtResult,
					matchtmp,matchCols[0]+"='"+FilterText(row[matchCols[0]])+"' and "+
					matchCols[1]+"<>'"+FilterText(row[matchCols[1]])+"' and "+
					namestring2(matchCols[2],(string)row[matchCols[2]])+" and "+
					matchCols[3]+" in ('"+FilterText(sfz18to15((string)row[matchCols[3]]))+"','"+FilterText(row[matchCols[3]])+"')",infos[3]))
					continue;

				//level 4
				if(matchOneFromCur(WorkTable_now,fieldWide,ss0,dtResult,
					matchtmp,matchCols[0]+"='"+FilterText(row[matchCols[0]])+"' and "+
					matchCols[1]+"<>'"+FilterText(row[matchCols[1]])+"' and "+
					namestring2(matchCols[2],(string)row[matchCols[2]])+" and "+
					matchCols[3]+"<>'"+FilterText(sfz18to15((string)row[matchCols[3]]))+"' and "+matchCols[3]+"<>'"+FilterText(row[matchCols[3]])+"'",infos[4]))
					continue;

				//level 5
				if(matchOneFromCur(WorkTable_now,fieldWide,ss0,dtResult,
					matchtmp,matchCols[0]+"='"+FilterText(row[matchCols[0]])+"' and "+
					matchCols[1]+"<>'"+FilterText(row[matchCols[1]])+"' and "+
					namestring1(matchCols[2],(string)row[matchCols[2]])+" and "+
					matchCols[3]+" in ('"+FilterText(sfz18to15((string)row[matchCols[3]]))+"','"+FilterText(row[matchCols[3]])+"')",infos[5]))
					continue;

				//level 6
				if(matchOneFromCur(WorkTable_now,fieldWide,ss0,dtResult,
					matchtmp,matchCols[0]+"<>'"+FilterText(row[matchCols[0]])+"' and "+
					matchCols[1]+"<>'"+FilterText(row[matchCols[1]])+"' and "+
					namestring2(matchCols[2],(string)row[matchCols[2]])+" and "+
					matchCols[3]+" in ('"+FilterText(sfz18to15((string)row[matchCols[3]]))+"','"+FilterText(row[matchCols[3]])+"')",infos[6]))
					continue;

				//历史查询
				//Level 0'
				if(matchOneFromHis(context,fieldWide,ss0,dtResult,
					matchtmp,matchCols[0]+"="+context.db.DBString(row[matchCols[0]])+" and "+
					matchCols[1]+"="+context.db.DBString(row[matchCols[1]])+" and "+
					namestring2(matchCols[2],(string)row[matchCols[2]])+" and "+
					matchCols[3]+"="+context.db.DBString(row[matchCols[3]]),infos[0]))
					continue;

				//level 1'
				if(matchOneFromHis(context,fieldWide,ss0,dtResult,
					matchtmp,matchCols[0]+"="+context.db.DBString(row[matchCols[0]])+" and "+
					matchCols[1]+"="+context.db.DBString(row[matchCols[1]])+" and "+
					namestring2(matchCols[2],(string)row[matchCols[2]])+" and "+
					matchCols[3]+"<>"+context.db.DBString(row[matchCols[3]]),infos[1]))
					continue;

				//level 2'
				if(matchOneFromHis(context,fieldWide,ss0,dtResult,
					matchtmp,matchCols[0]+"="+context.db.DBString(row[matchCols[0]])+" and "+
					matchCols[1]+"="+context.db.DBString(row[matchCols[1]])+" and "+
					namestring1(matchCols[2],(string)row[matchCols[2]])+" and "+
					matchCols[3]+"="+context.db.DBString(row[matchCols[3]]),infos[2]))
					continue;

				//level 3'
				if(matchOneFromHis(context,fieldWide,ss0,dtResult,
					matchtmp,matchCols[0]+"="+context.db.DBString(row[matchCols[0]])+" and "+
					matchCols[1]+"<>"+context.db.DBString(row[matchCols[1]])+" and "+
					namestring2(matchCols[2],(string)row[matchCols[2]])+" and "+
					matchCols[3]+"="+context.db.DBString(row[matchCols[3]]),infos[3]))
					continue;

				//level 4'
				if(matchOneFromHis(context,fieldWide,ss0,dtResult,
					matchtmp,matchCols[0]+"="+context.db.DBString(row[matchCols[0]])+" and "+
					matchCols[1]+"<>"+context.db.DBString(row[matchCols[1]])+" and "+
					namestring2(matchCols[2],(string)row[matchCols[2]])+" and "+
					matchCols[3]+"<>"+context.db.DBString(row[matchCols[3]]),infos[4]))
					continue;

				//level 5'
				if(matchOneFromHis(context,fieldWide,ss0,dtResult,
					matchtmp,matchCols[0]+"="+context.db.DBString(row[matchCols[0]])+" and "+
					matchCols[1]+"<>"+context.db.DBString(row[matchCols[1]])+" and "+
					namestring1(matchCols[2],(string)row[matchCols[2]])+" and "+
					matchCols[3]+"="+context.db.DBString(row[matchCols[3]]),infos[5]))
					continue;

				//level 6'
				if(matchOneFromHis(context,fieldWide,ss0,dtResult,
					matchtmp,matchCols[0]+"<>"+context.db.DBString(row[matchCols[0]])+" and "+
					matchCols[1]+"<>"+context.db.DBString(row[matchCols[1]])+" and "+
					namestring2(matchCols[2],(string)row[matchCols[2]])+" and "+
					matchCols[3]+"="+context.db.DBString(row[matchCols[3]]),infos[6]))
					continue;

				//无匹配
				object[] fabOne=new object[fieldWide];
				// Reached only when all fourteen levels found nothing. The left half holds the
				// source values, the right half holds the tohrinfo defaults, and index 2*7 = 14
				// holds the unmatched label.
				int axis=0;
				for(;axis<ss0.Length;++axis)
					fabOne[axis]=ss0[axis];
				for(int singleCol=0;singleCol<ss0.Length;singleCol++)
					fabOne[axis+singleCol]=tohrinfo[singleCol];   
				fabOne[2*axis]="未匹配";
				dtResult.Rows.Add(fabOne);
			}
			//匹配部门
			TimeScope myscope1=new TimeScope(context);
			// Looks up each department by unit code in departmentfix within the current time and
			// version scope; {0} takes the quoted code.
			string sqldept="select dept_id from departmentfix where dfc00={0} and "
				+myscope1.TableTimeString("departmentfix",context)+" and "+
				myscope1.TableVersionString("departmentfix",context);
			for (i=0;i<DeptData.Rows.Count;i++)
			{
				// DeptData must carry dfc00 as a string, or this cast throws.
				string workdeptid=(string)DeptData.Rows[i]["dfc00"];
				string sql1=string.Format(sqldept,context.db.DBString(workdeptid));
                object sc=context.ExecuteScalar(sql1);
				// A department that is not found records 0, which the section step below treats as
				// unmatched.
				if(sc==null)
					sc=0;
				result.Tables["Dept"].Rows.Add(DeptData.Rows[i]["dept_id"],
					sc);
			}
			
			//匹配班组
			sqldept="select dept_id,sec_id from [section] where dept_id={0} and sec_id={1} and "
				+myscope1.TableTimeString("[section]",context)+" and "+
				myscope1.TableVersionString("[section]",context);
			// A section is matched only through its department's result, so it needs exactly one
			// Dept row for its dept_id with a non-zero match.
			for (i=0;i<SecData.Rows.Count;i++)
			{
				int workdeptid=int.Parse(SecData.Rows[i]["dept_id"].ToString());
				int worksecid=int.Parse(SecData.Rows[i]["sec_id"].ToString());
				
				DataRow[] matchRow=result.Tables["Dept"].Select("dept_id="+workdeptid);
				if(matchRow.Length!=1 || (int)matchRow[0]["dept_id_match"]==0)
				{
					// Without a department match, both matched ids are 0 and no query runs.
					result.Tables["Sec"].Rows.Add(workdeptid,worksecid,0,0);
					continue;
				}
				int hrdeptid=(int)matchRow[0]["dept_id_match"];
				// Searches section for the same sec_id under the matched HR department.
				string sql1=string.Format(sqldept,hrdeptid,worksecid);
				//是否匹配取决于能否查到,比较时点只存在于匹配结果中
				context.ExecuteReader(sql1);
				// If found, keep the returned dept_id and the same sec_id; if not, keep the
				// matched department with sec_id 0.
				if(context.Reader.Read()==true)
				{
					result.Tables["Sec"].Rows.Add(workdeptid,worksecid,
						context.Reader.GetInt32(0),worksecid);
				}
				else
				{
					result.Tables["Sec"].Rows.Add(workdeptid,worksecid,hrdeptid,0);
				}
				// Closed on each pass before the next ExecuteReader on the same context.
				context.Reader.Close();
			}
			
			// Closes the context after the last lookup; of the methods here, only Match does so.
			context.Close();
			return result;
		}
		#endregion
		#endregion
		#region private 使用者空间

		//查询当前
		private DataTable GetEmp_curDept(Context context,string dfc00)
		{
			
			//查询当前
            TimeScope ts = new TimeScope(context);

			//TableClause
			TableClause tabs=new TableClause();
			//放置人员资料
			string fldtableName="dfc00 in ("+dfc00+")";
			// Fetches current staff for the listed unit codes. The filter and the resultCols field
			// list go to TableClause, whose calls supply the FROM text, relation, time and version
			// conditions and field prefixes. All of these are joined with AND, and the first table
			// of the filled DataSet is returned.
			tabs.AddTable(fldtableName);
			string fldString=string.Join(",",resultCols);
			tabs.AddTable(fldString);
			//查询
			string sql="Select "+fldString+" From "+tabs.FromTableString();
			//relation
			WhereBuilder wb=new WhereBuilder();
			wb.AddAnd(fldtableName);
			wb.AddAnd(tabs.BuildRelationSql());
			wb.AddAnd(tabs.BuildTimeSql(ts,context));
			wb.AddAnd(tabs.BuildVersionSql(ts,context));

			sql+=wb.EndString();
			sql=tabs.AttechFieldPrefix(sql);
			DataSet dsEmplyee=new DataSet();
			System.Data.IDbCommand cmd1=context.GetCommand();
			cmd1.CommandText=sql;
			context.db.Fill(cmd1,dsEmplyee);
			return dsEmplyee.Tables[0];
		}

		//模糊查询
		private string namestring1(string fld,string name)
		{
			// Negation of namestring2: spaces are removed and quotes doubled. For a two-character
			// name AB, the field must differ from AB, A B and A  B; longer names are compared only
			// in their stripped form.
			string names=name.Replace(" ","").Replace("'","''");
			string myres="";
			string name1,name2;
			myres="( "+fld+"<>'"+names+"'";
			if (names.Length==2)
			{
				name1=names[0]+" "+names[1];
				name2=names[0]+"  "+names[1];
				myres+=" and "+fld+"<>'"+name1+"' and "+fld+"<>'"+name2+"'";
			}
			myres+=")";
			return myres;
		}
		private string namestring2(string fld,string name)
		{
			// Equality form: a two-character name AB matches AB, A B or A  B (one or two spaces),
			// which covers names stored with padding; other lengths match only the stripped name.
			string names=name.Replace(" ","").Replace("'","''");
			string myres="";
			string name1,name2;
			myres="( "+fld+"='"+names+"'";
			if (names.Length==2)
			{
				name1=names[0]+" "+names[1];
				name2=names[0]+"  "+names[1];
				myres+=" or "+fld+"='"+name1+"' or "+fld+"='"+name2+"'";
			}
			myres+=")";
			return myres;
		}
		private static string FilterText(object value)
		{
			// Doubles single quotes so the value can sit inside a quoted literal in a
			// DataTable.Select filter; it calls ToString, so a null value throws.
			return value.ToString().Replace("'","''");
		}
		private string sfz18to15(string sfz)
		{
			// Drops characters 6 and 7 and the last character of an 18-character ID, so
			// 123456789012345678 becomes 123456 + 901234567 = 123456901234567. IDs of other
			// lengths pass through unchanged.
			if(sfz.Length==18)
				return sfz.Substring(0,6)+sfz.Substring(8,9);
			return sfz;
		}
		//匹配在职人员：
		private bool matchOneFromCur(DataTable cur_scope,int resultwide,object[]o,
			DataTable matchresult,DataTable matchtmp,string matchcondition,
			string matchinfo)
		{
			// Runs the filter on the in-memory current-staff table with DataTable.Select. Only a
			// level-0 call with exactly one hit is written to Emp as matched. Any other non-empty
			// result puts every hit into matchtmp with the level label, and the return value says
			// whether anything was found.
			DataRow[] row=cur_scope.Select(matchcondition);
			//如果只存在一行，
			//部门和某个人员完全相同，就说明该人员没有变动过。
			if(row.Length==1 && matchinfo=="单位代码 人员编码 姓名 身份证 均相同")
			{
				object[]fabOne=new object[resultwide];
				int axis=0;
				for(;axis<o.Length;++axis)
					fabOne[axis]=o[axis];
				// Fetched columns are read by position, so the current-staff table must list
				// resultCols in order.
				for(int singleCol=0;singleCol<o.Length;singleCol++)
					fabOne[axis+singleCol]=row[0][singleCol];   
				fabOne[2*axis]="匹配";
				matchresult.Rows.Add(fabOne);
				return true;
			}
			else if(row.Length>0)
			{
				foreach(DataRow myrow in row)
				{
					object[]fabOne=new object[resultwide];
					int axis=0;
					for(;axis<o.Length;++axis)
						fabOne[axis]=o[axis];
					for(int singleCol=0;singleCol<o.Length;singleCol++)
						fabOne[axis+singleCol]=myrow[singleCol];   
					fabOne[2*axis]=matchinfo;
					matchtmp.Rows.Add(fabOne);
				}
				return true;
			}
			return false;
		}
		//匹配离职人员
		private bool matchOneFromHis(Context context,int resultwide,object[]o,
			DataTable matchresult,DataTable matchtmp,string matchcondition,
			string matchinfo)
		{
			// Moves the time scope to start at MinDate and end one month before its default end
			// date, then runs the same query shape as GetEmp_curDept with the level condition as
			// the filter.
			TimeScope myscope=new TimeScope(context);

			myscope.FromDate=MinDate;
			myscope.ToDate=myscope.ToDate.AddMonths(-1);
			//TableClause
			TableClause tabs=new TableClause();
			string fldtableName=matchcondition;
			tabs.AddTable(fldtableName);
			string fldString=string.Join(",",resultCols);
			tabs.AddTable(fldString);
			//查询
			string sql="Select "+fldString+" From "+tabs.FromTableString();
			//relation
			WhereBuilder wb=new WhereBuilder();
			wb.AddAnd(fldtableName);
			wb.AddAnd(tabs.BuildRelationSql());
			wb.AddAnd(tabs.BuildTimeSql(myscope,context));
			wb.AddAnd(tabs.BuildVersionSql(myscope,context));

			sql+=wb.EndString();
			sql=tabs.AttechFieldPrefix(sql);
			DataSet mydata=new DataSet();
			System.Data.IDbCommand cmd1=context.GetCommand();
			cmd1.CommandText=sql;
			context.db.Fill(cmd1,mydata);
			// Every hit, even at level 0', goes to matchtmp with 已停发 prefixed to the label, so
			// results from this query never land directly in Emp.
			if(mydata.Tables[0].Rows.Count>0)
			{
				foreach(DataRow row in mydata.Tables[0].Rows)
				{
					object[]fabOne=new object[resultwide];
					int axis=0;
					for(;axis<o.Length;++axis)
						fabOne[axis]=o[axis];
					for(int singleCol=0;singleCol<o.Length;singleCol++)
						fabOne[axis+singleCol]=row[singleCol];   
					fabOne[2*axis]="已停发"+matchinfo;
					matchtmp.Rows.Add(fabOne);
				}
				return true;
			}
			return false;
		}
		#endregion
	}
}
