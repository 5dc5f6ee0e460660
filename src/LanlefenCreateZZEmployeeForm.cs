/*
 * Checks and completes a batch of new employee rows before they are saved, then writes follow-up
 * records for each saved employee. CheckForm must run first: it looks up the column index of each
 * required field and stores it in the index fields, which CheckData and _AcceptData then use to
 * read cells of the first table of the DataSet. CheckData rejects the whole batch at the first row
 * with a missing value or a duplicate ID card number, and gives each row a five-digit personnel
 * number counted per department. _AcceptData lets the base class save the rows, then adds yearly
 * assessment history and sort numbers.
 */
using System;
using System.Data;
using System.Collections.Specialized;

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

using Salary.DataAccess;
using Salary.DataModi.Data;
using Salary.DataModi.Form;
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
	/// LanlefenCreateZZEmployeeForm 的摘要说明。
	/// </summary>
	public class LanlefenCreateZZEmployeeForm : FormCreateExecutor
	{
		int[] px;
		/// <summary>
		/// Column indexes of the required fields; each stays -1 until CheckForm finds it.
		/// </summary>
		int sfzIndex=-1;
		int rybhIndex=-1;
		int pxbhIndex=-1;
		int sfIndex=-1;
		int cjgzIndex=-1;
		int jrdwsjIndex=-1;
		int jrdwyyIndex=-1;
		/// <summary>
		/// 作为人员编号的计数器
		/// </summary>
		ListDictionary ld=new ListDictionary();
		public LanlefenCreateZZEmployeeForm(Form form,RuntimeInfo info,TimeScope workingDate,Context context):
		base(form,info,workingDate,context)
		{
		}
		public override bool CheckForm()
		{
			// Required fields are checked in a fixed order, and the first missing one stops
			// validation with its own message; the base checks run only when all seven are
			// present.
			sfzIndex=HasField("身份证号码");
			if(sfzIndex==-1)
			{
				this.ErrorMessages=new string[]{"增加人员必须提供身份证号码"};
				return false;
			}
			rybhIndex=HasField("人员编号");
			if(rybhIndex==-1)
			{
				this.ErrorMessages=new string[]{"增加人员必须提供人员编号"};
				return false;
			}
			pxbhIndex=HasField("排序编号");
			if(pxbhIndex==-1)
			{
				this.ErrorMessages=new string[]{"增加人员必须提供排序编号"};
				return false;
			}
			sfIndex=HasField("身份");
			if(sfIndex==-1)
			{
				this.ErrorMessages=new string[]{"增加人员必须提供身份"};
				return false;
			}
			cjgzIndex=HasField("参加工作时间");
			if(cjgzIndex==-1)
			{
				this.ErrorMessages=new string[]{"增加人员必须提供参加工作时间"};
				return false;
			}
			jrdwsjIndex=HasField("进入单位时间");
			if(jrdwsjIndex==-1)
			{
				this.ErrorMessages=new string[]{"增加人员必须提供进入单位时间"};
				return false;
			}
			jrdwyyIndex=HasField("进入单位原因");
			if(jrdwyyIndex==-1)
			{
				this.ErrorMessages=new string[]{"增加人员必须提供进入单位原因"};
				return false;
			}
			return base.CheckForm();
		}
		protected override bool CheckData(DataSet ds)
		{
			TableClause tc=new TableClause();
			tc=new TableClause();
			tc.AddTable(Salary.Common.Field.DataTable.EmployeeFix);
			// The ID card, personnel number and sort number columns are added to the fixed
			// employee table so the lookups below can filter on their fields.
			tc.AddTable(_Form.Items[sfzIndex].ColumnField);
			tc.AddTable(_Form.Items[rybhIndex].ColumnField);
			tc.AddTable(_Form.Items[pxbhIndex].ColumnField);
			px=new int[ds.Tables[0].Rows.Count];
			// Normalized ID numbers already seen in this batch, so two rows with the same number
			// are rejected even when neither is in the database yet.
			ListDictionary sfzs=new ListDictionary();
			for(int i=0;i<ds.Tables[0].Rows.Count;i++)
			{
				//----------------------------增加判断--------------------
				object o=ds.Tables[0].Rows[i][jrdwsjIndex];
				// Rows are checked in order, and the first failing check sets a single message and
				// rejects the whole batch.
				if(o is System.DBNull || o==null)
				{
					this.ErrorMessages=new string[]{"增加人员必须提供进入单位时间"};
					return false;
				}
				o=ds.Tables[0].Rows[i][cjgzIndex];
				if(o is System.DBNull || o==null)
				{
					this.ErrorMessages=new string[]{"增加人员必须提供参加工作时间"};
					return false;
				}
				o=ds.Tables[0].Rows[i][jrdwyyIndex];
				if(o is System.DBNull || o==null || (string)o=="")
				{
					this.ErrorMessages=new string[]{"增加人员必须提供进入单位原因"};
					return false;
				}
				o=ds.Tables[0].Rows[i][sfzIndex];
				if(o is System.DBNull || o==null || (string)o=="")
				{
					this.ErrorMessages=new string[]{"增加人员必须提供身份证号码"};
					return false;
				}
				string sfz=(string)o;
				string sfz1=PowerTools.SFZ(sfz);
				// An empty result from PowerTools.SFZ is treated as an invalid number.
				if(sfz1=="")
				{
					this.ErrorMessages=new string[]{"增加人员必须提供正确的身份证号码，"+sfz+"错误"};
					return false;
				}
				// Keeps characters 0–5 and 8–16 of the normalized number, a 15-character form, so
				// the lookup matches a stored number in either its long or short form; it needs at
				// least 17 characters.
				string sfz2=sfz1.Substring(0,6)+sfz1.Substring(8,9);
				string selectSql,sql;
				selectSql="Select emp_id from "+tc.FromTableString()+" where ("+
					_Form.Items[sfzIndex].ColumnField.FieldName+" = "+_context.db.DBString(sfz2)+
					" or "+_Form.Items[sfzIndex].ColumnField.FieldName+" = "+_context.db.DBString(sfz1)+
					") ";
				// Adds the time and version conditions for the working date and, when there are
				// any, the join conditions between the tables.
				sql=selectSql+" and "+tc.BuildTimeSql(_WorkingDate,_context)+" and "+tc.BuildVersionSql(_WorkingDate,_context);
				if(tc.BuildRelationSql()!="")
					sql+=" and "+tc.BuildRelationSql();
				sql=tc.AttechFieldPrefix(sql);
				// Any returned emp_id means the number is already on file.
				if(_context.ExecuteScalar(sql)!=null || sfzs.Contains(sfz1)){
					this.ErrorMessages=new string[]{"增加人员必须提供不重复的身份证号码，"+
							sfz+"已存在"};
					return false;
				}
				sfzs[sfz1]=sfz;
				//-------------------------------------------------
				string rybh="00000";
				// Only the first row of a department in this batch queries the database maximum;
				// later rows of that department continue from the value cached in ld under
				// "rybh:dept_id=N".
				if(!ld.Contains("rybh:dept_id="+(int)ds.Tables[0].Rows[i]["dept_id"]))
				{
					selectSql="Select max("+_Form.Items[rybhIndex].ColumnField.FieldName+") from "+tc.FromTableString()+" where dept_id = "+(int)ds.Tables[0].Rows[i]["dept_id"];
					sql=selectSql+" and "+tc.BuildTimeSql(_WorkingDate,_context)+" and "+tc.BuildVersionSql(_WorkingDate,_context);
					if(tc.BuildRelationSql()!="")
						sql+=" and "+tc.BuildRelationSql();
					sql=tc.AttechFieldPrefix(sql);
					object ot=_context.ExecuteScalar(sql);
					if(ot!=null && !(ot is System.DBNull))
						rybh=ot.ToString();
				}
				else
				{
					rybh=(string)ld["rybh:dept_id="+(int)ds.Tables[0].Rows[i]["dept_id"]];
				}
				// Example: a maximum of "00042" gives "00043", which is stored back in ld so the
				// next row of that department gets "00044". int.Parse throws if the stored value
				// is not numeric.
				rybh=(int.Parse(rybh)+1).ToString().PadLeft(5,'0');
				ld["rybh:dept_id="+(int)ds.Tables[0].Rows[i]["dept_id"]]=rybh;
				// Overwrites any personnel number the row supplied.
				ds.Tables[0].Rows[i][rybhIndex]=rybh;
				
				o=ds.Tables[0].Rows[i][sfIndex];
				if(o is System.DBNull || o==null || (string)o=="")
				{
					this.ErrorMessages=new string[]{"增加人员必须确定身份"};
					return false;
				}
			}
			return base.CheckData(ds);
		}
		protected override bool _AcceptData(DataSet ds,Update update)
		{
			//-----------------------------考核结果历史记录处理--------------------
			ExtTable extTable=new ExtTable("考核结果历史记录",update.Context);
			DateTime now=TimeController.CurrentDate(update.Context);
			// History and sort numbers are written only after the base save succeeds; a failed
			// save returns false with neither.
			if(base._AcceptData(ds,update))
			{
				for(int i=0;i<ds.Tables[0].Rows.Count;i++)
				{
					// History starts at the year of 参加工作时间 but never before 1993, and one record
					// is added for each year up to, not including, the current year from
					// TimeController; a start three years before the current year gives three
					// records.
					int y=((DateTime)ds.Tables[0].Rows[i][cjgzIndex]).Year;
					if(y<1993)
						y=1993;
					ExtProperties ex=new ExtProperties((int)ds.Tables[0].Rows[i]["emp_id"],update.Context);
					ExtProperty inner=new ExtProperty(ex,extTable,update.Context);
					for(int j=y;j<now.Year;j++)
					{
						// This local dictionary hides the ld field and holds one record: result
						// code "2" for year j.
						ListDictionary ld=new ListDictionary();
						ld["考核结果代码"]="2";
						ld["考核年度"]=j;
						inner.AcceptSingleListDictionaryIfNotExist(ld,update.Context);
					}
					// Saved once per employee, after all its years have been added.
					inner.SaveDirect(update.Context);
				}
				//-----------------------------考核结果历史记录处理--------------------
				//-----------------------------设置人员排序w--------------------
				if(pxbhIndex!=-1)
				{
					PXBH pxbh=new PXBH(update.Context);
					for(int i=0;i<ds.Tables[0].Rows.Count;i++)
					{
						int empID=(int)ds.Tables[0].Rows[i]["emp_id"];
						// Sort numbers are normalized: empty becomes 9999, a value longer than
						// five characters keeps its last five ("1234567" becomes "34567"), and a
						// non-integer becomes 9999.
						string ssx=Convert.ToString(ds.Tables[0].Rows[i][pxbhIndex]);
						if(ssx=="")
							ssx="9999";
						if(ssx.Length>5)
							ssx=ssx.Substring(ssx.Length-5);
						pxbh.SetRYPX(empID,PowerTools.IsInteger(ssx)?Int32.Parse(ssx):9999);
					}
					// Called once, after every employee's value has been registered with SetRYPX.
					pxbh.SetPXBH();
				}
				//-----------------------------设置人员排序--------------------
				return true;
			}
			return false;
		}
	}
}
