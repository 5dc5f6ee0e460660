/*
 * Validates and saves edits to existing employee rows. CheckForm refuses an editable staff-number
 * item and looks up the optional ID, sort-number and status items. As rows are prepared,
 * _PrepareData normalizes sort numbers. CheckData checks each row's ID number against other
 * employees and requires a status, and _AcceptData passes sort numbers to PXBH after the base save
 * succeeds. Each check tied to an item is skipped when the form lacks that item.
 */
using System;
using System.Collections.Specialized;
using System.Data;

using Fetch.Common;
using Salary.Common;
using Salary.Common.Context;
using Salary.Common.DataSqlHelper;
using Salary.Common.Time;
using Salary.DataAccess;
using Salary.DataModi.Form;
using Salary.Rule;

namespace Special.Lanlefen
{
	public class LanlefenNormalEmployeeForm : FormNormalExecutor
	{
		private int sfzIndex=-1;
		private int rybhIndex=-1;
		private int pxbhIndex=-1;
		private int sfIndex=-1;
        private ListDictionary ld=new System.Collections.Specialized.ListDictionary();

		public LanlefenNormalEmployeeForm(Form form, RuntimeInfo info, TimeScope workingDate, Context context):base(form, info, workingDate, context)
		{
		}
		
        public override bool CheckForm()
		{
			sfzIndex = HasField("身份证号码");
			rybhIndex = HasField("人员编号");
			
			// The form is refused only when the staff-number item is present, editable and has a
			// non-empty title; a read-only or untitled item passes.
			if(rybhIndex != -1)
			   if((_Form.Items[rybhIndex].ItemReadOnly==false)&&(_Form.Items[rybhIndex].ItemTitle!="")&&(_Form.Items[rybhIndex]!=null))
			{
				ErrorMessages = new string[]{"人员编号不可以修改"}; 
				return false;
			}

			pxbhIndex = HasField("排序编号");
			sfIndex=HasField("身份");

			
			return base.CheckForm();
		}
		protected override DataSet _PrepareData()
		{
			DataSet ds = base._PrepareData();
			// Example: "000120" keeps its last five characters "00120" and becomes "120"; a value
			// that is not an integer after trimming is left unchanged.
			if(pxbhIndex != -1)
			{
				for(int i=0;i<ds.Tables[0].Rows.Count;i++)
				{
					object ob=ds.Tables[0].Rows[i][pxbhIndex];
					if(ob!=null && !(ob is DBNull))
					{
						string bianhao=(string)ob;
						if(bianhao.Length>5)
							bianhao=bianhao.Substring(bianhao.Length-5);
						if(PowerTools.IsInteger(bianhao))
							ds.Tables[0].Rows[i][pxbhIndex]=int.Parse(bianhao).ToString();
					}
				}
			}


			return ds;
		}

		protected override bool CheckData(DataSet ds)
		{
			TableClause tc = new TableClause();
			// 先看全局SFZ字段是否唯一

			tc=new TableClause();
			tc.AddTable(Salary.Common.Field.DataTable.EmployeeFix);
			if(sfzIndex != -1)
				tc.AddTable(_Form.Items[sfzIndex].ColumnField);
			


			for(int i=0;i<ds.Tables[0].Rows.Count;i++)
			{
				if(sfzIndex != -1)
				{
					object ob=ds.Tables[0].Rows[i][sfzIndex];
					// When the form carries the ID item, every row must have a value in it.
					if(ob is DBNull) {ErrorMessages = new string[]{"身份证号码不可以为空"};return false;}
               
                    string sfz=(string)ob;


					string sfz1=Fetch.Common.PowerTools.SFZ(sfz);
					if(sfz1=="") {ErrorMessages = new string[]{"必须提供正确的身份证号码，"+sfz+"错误"};return false;}

					// Same shorter form as for new employees: characters 0–5 plus the nine
					// characters from index 8.
					string sfz2=sfz1.Substring(0,6)+sfz1.Substring(8,9);

					string sql="Select emp_id from " + tc.FromTableString()
						+ " where (" + _Form.Items[sfzIndex].ColumnField.FieldName + " = " + _context.db.DBString(sfz2)
						+ " or "+_Form.Items[sfzIndex].ColumnField.FieldName + " = " + _context.db.DBString(sfz1)+") "+" and " + tc.BuildTimeSql(_WorkingDate,_context)
						+ " and " + tc.BuildVersionSql(_WorkingDate, _context);
					if(tc.BuildRelationSql() != "")
						sql += " and " + tc.BuildRelationSql();
					sql=tc.AttechFieldPrefix(sql);


					
					object found=_context.ExecuteScalar(sql);
					// A match with the row's own emp_id is allowed, so saving an employee with an
					// unchanged number passes; only the first emp_id returned is compared.
					if(found!=null && !found.Equals(ds.Tables[0].Rows[i]["emp_id"])) {ErrorMessages = new string[]{"必须提供不重复的身份证号码，"+sfz+"已存在"};return false;}

				}

				if(sfIndex != -1)
				{
					 object ob=ds.Tables[0].Rows[i][sfIndex];
					// A status is required on every row when the form carries that item.
					if(ob is DBNull || ob==null || (string)ob=="") {ErrorMessages = new string[]{"必须确定身份，不可以为空"};return false;}


				}
			}

			return base.CheckData(ds);
		}


		protected override bool _AcceptData(DataSet ds, Salary.DataAccess.Update update)
		{
			if(base._AcceptData(ds, update))
			{
				if(pxbhIndex != -1)
				{
					PXBH bh = new PXBH(update.Context);
					for(int i=0; i<ds.Tables[0].Rows.Count; i++)
					{
						int empID = (int)ds.Tables[0].Rows[i]["emp_id"];

						// Empty becomes 9999, and values longer than five characters keep their
						// last five, as in _PrepareData.
						string bianhao = (string)ds.Tables[0].Rows[i][pxbhIndex];
						if ( bianhao=="") bianhao="9999";
						if(bianhao.Length>5)
							bianhao=bianhao.Substring(bianhao.Length-5);
						bh.SetRYPX(empID, int.Parse(bianhao));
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
