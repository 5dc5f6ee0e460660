/*
 * Validates and saves a batch of newly added retiree employee rows. CheckForm requires five named
 * form items and records their positions. CheckData uses those positions on each row to require a
 * retirement category and an approval time. It also rejects ID numbers that are already stored or
 * repeated within the batch, and assigns a staff number per department. Once the base save
 * succeeds, _AcceptData passes each row's sort number to PXBH. The index fields are set by
 * CheckForm and read by the later steps, so CheckForm must run first.
 */
using System;
using System.Collections.Specialized;
using System.Data;

using Fetch.Common;
using Salary.Common;
using Salary.Common.Context;
using Salary.Common.DataSqlHelper;
using Salary.Common.Field;
using Salary.Common.Time;
using Salary.DataAccess;
using Salary.DataModi.Form;

namespace Special.Lanlefen
{
	public class LanlefenCreateTXEmployeeForm : FormCreateExecutor
	{  
		private int[] px;
		/// <summary>
		/// Positions found by CheckForm; the same index addresses both the form item and the
		/// matching column of each data row.
		/// </summary>
		private int sfzIndex=-1;
		private int rybhIndex=-1;
		private int pxbhIndex=-1;
		private int lbIndex=-1;
		private int ltsjIndex=-1;
        /// <summary>
        /// Holds the last staff number handed out per department under the key
        /// "rybh:dept_id=&lt;id&gt;", and lives as long as this instance.
        /// </summary>
        ListDictionary ld=new ListDictionary();
		public LanlefenCreateTXEmployeeForm ( Form form, RuntimeInfo info, TimeScope workingDate, Context context ):base(form, info, workingDate, context)
		{
		}
		/// <summary>
		/// Checks run in a fixed order and stop at the first missing item with a single message;
		/// the base check runs only when all five exist.
		/// </summary>
		public override bool CheckForm ( )
		{
            sfzIndex = HasField("身份证号码");
			if(sfzIndex==-1) {ErrorMessages = new string[]{"增加人员必须提供进入身份证号码"};return false;}

			rybhIndex=HasField("人员编号");
			if(rybhIndex==-1) {ErrorMessages = new string[]{"增加人员必须提供进入人员编号"};return false;}

			pxbhIndex=HasField("排序编号");
			if(pxbhIndex==-1) {ErrorMessages = new string[]{"增加人员必须提供进入排序编号"};return false;}


			lbIndex=HasField("离退休类别");
			if(lbIndex==-1) {ErrorMessages = new string[]{"增加人员必须提供进入离退休类别"};return false;}

			ltsjIndex=HasField("批准离退时间");
			if(ltsjIndex==-1) {ErrorMessages = new string[]{"增加人员必须提供进入批准离退时间"};return false;}

            
			

            return base.CheckForm();

		}

		protected override bool CheckData(DataSet ds)
		{
			TableClause tc = new TableClause();
			// 先看全局SFZ字段是否唯一
		
			tc=new TableClause();
			// The joined tables let the queries below filter on the ID column and on dept_id under
			// the working date's time and version conditions.
			tc.AddTable(Salary.Common.Field.DataTable.EmployeeFix);
			tc.AddTable(_Form.Items[sfzIndex].ColumnField);
			
			tc.AddTable(_Form.Items[rybhIndex].ColumnField);

			tc.AddTable(_Form.Items[pxbhIndex].ColumnField);
			px=new int[ds.Tables[0].Rows.Count];
			// Normalized ID numbers from earlier rows of this batch, to catch duplicates inside
			// the upload.
			ListDictionary sfzs=new ListDictionary();

			for(int i=0;i<ds.Tables[0].Rows.Count;i++)
			{

				object ob2=ds.Tables[0].Rows[i][lbIndex];
				if(ob2 is DBNull || ob2 == null || (string)ob2 == "") {ErrorMessages = new string[]{"增加人员必须提供离退休类别"};return false;}
				
				ob2=ds.Tables[0].Rows[i][ltsjIndex];
				if(ob2 is DBNull || ob2 == null) {ErrorMessages = new string[]{"增加人员必须提供批准离退时间"};return false;}




				object ob=ds.Tables[0].Rows[i][sfzIndex];

				if(ob is DBNull || ob == null || (string)ob == "") {ErrorMessages = new string[]{"增加人员必须提供身份证号码"};return false;}
               
                string sfz=(string)ob;
					

				// An empty result from PowerTools.SFZ is treated as an invalid ID number.
				string sfz1=Fetch.Common.PowerTools.SFZ(sfz);
				if(sfz1=="") {ErrorMessages = new string[]{"增加人员必须提供正确的身份证号码，"+sfz+"错误"};return false;}
				// Builds a shorter form from characters 0–5 plus the nine characters from index 8,
				// so a stored record in either form counts as a match.
				string sfz2=sfz1.Substring(0,6)+sfz1.Substring(8,9);
				string sql="Select emp_id from " + tc.FromTableString()
					+ " where (" + _Form.Items[sfzIndex].ColumnField.FieldName + " = " + _context.db.DBString(sfz2)
					+ " or "+_Form.Items[sfzIndex].ColumnField.FieldName + " = " + _context.db.DBString(sfz1)+") "+" and " + tc.BuildTimeSql(_WorkingDate,_context)
					+ " and " + tc.BuildVersionSql(_WorkingDate, _context);
				if(tc.BuildRelationSql() != "")
					sql += " and " + tc.BuildRelationSql();
				sql=tc.AttechFieldPrefix(sql);

				// Fails if a stored record matches either form, or if an earlier row had the same
				// normalized number.
				if(_context.ExecuteScalar(sql)!=null || sfzs.Contains(sfz1)) {ErrorMessages = new string[]{"增加人员必须提供不重复的身份证号码，"+sfz+"已存在"};return false;}
				sfzs[sfz1]=sfz;

				string rybh="00000";
                // Only the first row of a department queries the stored maximum; later rows
                // continue from the cached value.
                if(!ld.Contains("rybh:dept_id="+(int)ds.Tables[0].Rows[i]["dept_id"]))
                {
                    sql="Select max("+ _Form.Items[rybhIndex].ColumnField.FieldName+") from "+tc.FromTableString()+" where dept_id = "+(int)ds.Tables[0].Rows[i]["dept_id"]
					+" and " + tc.BuildTimeSql(_WorkingDate,_context)
					+ " and " + tc.BuildVersionSql(_WorkingDate, _context);
				    if(tc.BuildRelationSql() != "")
					    sql += " and " + tc.BuildRelationSql();
				    sql=tc.AttechFieldPrefix(sql);

				    object l=_context.ExecuteScalar(sql);
				    if(l!=null && !(l is DBNull))   rybh=l.ToString();
                }
                else rybh=(string)ld["rybh:dept_id="+(int)ds.Tables[0].Rows[i]["dept_id"]];
           
				// Example: a stored maximum of "00041" gives "00042", and the next row of that
				// department gets "00043"; a department with no stored numbers starts at "00001".
				rybh=(int.Parse(rybh)+1).ToString().PadLeft(5,'0');
                ld["rybh:dept_id="+(int)ds.Tables[0].Rows[i]["dept_id"]]=rybh;


				ds.Tables[0].Rows[i][rybhIndex]=rybh;
				
			}

			return base.CheckData(ds);
		}

		protected override bool _AcceptData(DataSet ds, Salary.DataAccess.Update update)
		{
			// Sort numbers are handled, and emp_id read, only after the base save returns true.
			if(base._AcceptData(ds, update))
			{
				if(pxbhIndex != -1)
				{
					PXBH bh = new PXBH(update.Context);
					for(int i=0; i<ds.Tables[0].Rows.Count; i++)
					{
						int empID = (int)ds.Tables[0].Rows[i]["emp_id"];
                   
						// Convert.ToString turns DBNull into an empty string, which falls back to
						// 9999.
						string bianhao = Convert.ToString(ds.Tables[0].Rows[i][pxbhIndex]);
						if ( bianhao=="") bianhao="9999";
						// Keeps the last five characters, e.g. "2023001234" becomes "01234" and is
						// stored as 1234; a non-integer is stored as 9999.
						if(bianhao.Length>5)
							bianhao=bianhao.Substring(bianhao.Length-5);
						bh.SetRYPX(empID, PowerTools.IsInteger(bianhao) ? int.Parse(bianhao) : 9999);
					}


					// Called once, after every row has been registered with SetRYPX.
					bh.SetPXBH();
				}

				return true;
			}
			return false;
		}



	}
}
