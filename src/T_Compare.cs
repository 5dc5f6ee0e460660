/*
 * Compares employee data in the new system with a fixed legacy table and returns three query
 * results: employees only in the new data, only in the legacy table, and in both with differing
 * values. The constructor picks a column map from CompareStruct by etype; each entry gives the
 * legacy column, the new-system expression and the title, and entries with four or more elements
 * are shown but not compared. Compare builds the three empty result tables, runs one joined SQL
 * query for the differences, then merges two readers ordered by emp_id to find the unmatched
 * employees. Execute is the query entry point and simply runs Compare.
 */
using System;
using System.Data;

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

using Salary.Query;

namespace Special.Lanlefen
{
	/// <summary>
	/// T_Compare 的摘要说明。
	/// </summary>
	public class T_Compare : Salary.Query.IQueryObject
	{
		private readonly RuntimeInfo _info;
		private string[][] tTable=new string[0][];
		private Salary.Common.Etype.EtypeData _etype=null;
		private string tTableName="";
		public QueryResultCollection CompareResults=new QueryResultCollection();
		/// <summary>
		/// A, B and Diff are positions 0, 1 and 2 of CompareResults, so they work only after
		/// Compare has added the three results in that order.
		/// </summary>
		private QueryResult A{get{return CompareResults[0];}}
		private QueryResult B{get{return CompareResults[1];}}
		private QueryResult Diff{get{return CompareResults[2];}}
		private QueryItem[] _items=null;
		public T_Compare(int etype,RuntimeInfo info)
		{
			_info = info.Clone();
			_etype=new EtypeData(etype);
			// An etype other than 1 to 4 leaves the map empty and the table name blank.
			if(etype==1)
			{
				tTable=CompareStruct.T101;
				tTableName="T101";
			}
			if(etype==3)
			{
				tTable=CompareStruct.T103;
				tTableName="T103";
			}
			if(etype==2)
			{
				tTable=CompareStruct.TCGZ1;
				tTableName="TCGZ1";
			}
			if(etype==4)
			{
				tTable=CompareStruct.TCLTGZ1;
				tTableName="TCLTGZ1";
			}
		}
		private Salary.Query.QueryItem[] Items
		{
			get
			{
				// Built once on first use: a new/old marker column, an emp_id column with a blank
				// title, then one column per map entry titled with its third element.
				if(_items==null)
				{
					_items=new QueryItem[tTable.Length+2];
					_items[0]=new QueryItem();
					_items[0].Expression=new Expression("exp_newold");
					_items[0].Title="新/旧";
					_items[0].Desc="新/旧";
					_items[1]=new QueryItem();
					_items[1].Expression=new Expression("emp_id");
					_items[1].Title="";
					_items[1].Desc="";
					for(int i=0;i<tTable.Length;i++)
					{
						_items[i+2]=new QueryItem();
						_items[i+2].Expression=new Expression(tTable[i][1]);
						_items[i+2].Title=tTable[i][2];
						_items[i+2].Desc=tTable[i][2];
					}
				}
				return _items;
			}
		}
		private string FieldString(bool isNew)
		{
			string ret;
			if(isNew)
				ret="'新' as exp_newold,emp_id";
			else
				ret="'旧' as exp_newold,emp_id";

			// For the new side, an entry whose expression is empty or an integer becomes the
			// constant 0 so its column still lines up; the legacy side always selects its column
			// name. Both sides start with the marker and emp_id, so column i+2 of either query
			// belongs to entry i.
			for(int i=0;i<tTable.Length;i++)
				if(isNew)
					if(tTable[i][1]=="" || PowerTools.IsInteger(tTable[i][1]))
						ret+=",0 as Exp"+i;
					else
						ret+=","+tTable[i][1]+" as Exp"+i;
				else
					ret+=","+tTable[i][0];

			return ret;
		}		
		private string FieldString(bool isNew,string prefix)
		{
			// Prefixed list for the joined query, where new-side columns are referred to by their
			// Exp aliases.
			string ret=prefix+".exp_newold,"+prefix+".emp_id";

			for(int i=0;i<tTable.Length;i++)
				if(isNew)
					ret+=","+prefix+".Exp"+i;
				else
					ret+=","+prefix+"."+tTable[i][0];

			return ret;
		}

		public void Compare(Context _Context)
		{
			if(_info.Time==null)
				_info.Time=new TimeScope(_Context);			

			//得到DataTable Schema
			DataSet ds=new DataSet();//存放查询结果的DataSet
			System.Data.DataTable dt=new System.Data.DataTable();
			// Schema: the marker, emp_id and one column per entry, decimal for constant entries
			// and otherwise the field's own type.
			dt.Columns.Add(new DataColumn("Ext_NewOld",typeof(string)));
			dt.Columns.Add(new DataColumn(DataField.EmpID.FieldName,DataField.EmpID.DataType.Type));
			for(int i=0;i<tTable.Length;i++)
				if(tTable[i][1]=="" || PowerTools.IsInteger(tTable[i][1]))
					dt.Columns.Add(new DataColumn(tTable[i][1],typeof(decimal)));
				else
				{
					DataField df=new DataField(tTable[i][1],tTable[i][2]);
					dt.Columns.Add(new DataColumn(tTable[i][1],df.DataType.Type));
				}
			// Each Clone copies the schema without rows, so the three result tables start empty
			// with identical columns.
			dt=dt.Clone();
			//d1
			dt.TableName="A_"+tTableName;
			ds.Tables.Add(dt);
			QueryResult d1=new QueryResult(tTableName+"在新系统中,不在旧系统中",Items,dt);
			// The order of these three AddItem calls is what makes A, B and Diff point at the
			// right results.
			CompareResults.AddItem(d1);

			dt=dt.Clone();
			//d2
			dt.TableName="B_"+tTableName;
			ds.Tables.Add(dt);
			QueryResult d2=new QueryResult(tTableName+"在旧系统中,不在新系统中",Items,dt);
			CompareResults.AddItem(d2);

			dt=dt.Clone();
			//d3
			dt.TableName="Diff_"+tTableName;
			ds.Tables.Add(dt);
			QueryResult d3=new QueryResult(tTableName+"在新系统中与在旧系统中相关项目不同",Items,dt);
			CompareResults.AddItem(d3);
		
			//构建查询
			TableClause itemClause=new TableClause();
			itemClause.AddTable(FieldString(true));
			itemClause.AddTable("dept_id");
			// The new-side query is limited to the etype, the runtime filter when one is set and
			// the join conditions; sqlA then adds the time and version conditions for the query
			// time.
			WhereBuilder builder=new WhereBuilder();
			builder.AddAnd("etype_id = "+_etype.ID);
			if(!_info.IsNull())
				builder.AddAnd(_info.Clause(_Context));
			builder.AddAnd(itemClause.BuildRelationSql());
			string sql1="Select "+FieldString(true)+" from "+itemClause.FromTableString()+builder.EndString();
			string sqlA=sql1+" and "+itemClause.BuildTimeSql(_info.Time,_Context)+" and "+itemClause.BuildVersionSql(_info.Time,_Context);
			sqlA=itemClause.AttechFieldPrefix(sqlA);

			// The legacy side reads its whole table with no filter.
			string sqlB="Select "+FieldString(false)+" from "+tTableName;
			// Inner join on emp_id; for each compared entry a pair qualifies when the values
			// differ or exactly one is null, plus a type-specific condition; the entry tests are
			// joined with "or", and the group is closed after the last entry.
			string diffSql="select "+FieldString(true,"A")+","+
				FieldString(false,"B")+
				" from ("+sqlA+
				") as A,("+sqlB+") as B where a.emp_id = b.emp_id  and (";
			bool f=false;
			for(int i=0;i<tTable.Length;i++)
			{
				if(tTable[i].Length<4)
				{
					if(f)
						diffSql+=" or ";
					f=true;
					diffSql+="((A.Exp"+i+"<>B."+tTable[i][0]+" )";
					diffSql+=" or ((A.Exp"+i+" is null or B."+tTable[i][0]+" is null) and ";
					diffSql+="(A.Exp"+i+" is not null or B."+tTable[i][0]+" is not null))";
					DataField df=new DataField(tTable[i][1],"");
					if(df.DataType==SupportedType.Int || df.DataType==SupportedType.Decimal)
					{
						// For numbers this leaves out pairs where the new value is 0 and the
						// legacy value is null.
						diffSql+=" and (A.Exp"+i+"<>0 or B."+tTable[i][0]+" is not null)";
					}
					if(df.DataType==SupportedType.String)
					{
						diffSql+=" and not (A.Exp"+i+"<>'' or B."+tTable[i][0]+" is not null)";
					}
					diffSql+=")";
				}
			
				if(i==tTable.Length-1)
					diffSql+=")";
			
			}
			_Context.ExecuteReader(diffSql);
			// Each diff row holds both sides' n+2 values and is split into two consecutive Diff
			// rows, new side first; ds1 can be reused because setting ItemArray copies the values
			// into the row.
			object[] ds0=new object[(tTable.Length+2)*2];
			object[] ds1=new object[tTable.Length+2];
			while(_Context.Reader.Read())
			{
				_Context.Reader.GetValues(ds0);
				DataRow dr=Diff.DataMatrix.NewRow();
				for(int i=0;i<tTable.Length+2;i++)
					ds1[i]=ds0[i];
				dr.ItemArray=ds1;
				Diff.DataMatrix.Rows.Add(dr);
				dr=Diff.DataMatrix.NewRow();
				for(int i=0;i<tTable.Length+2;i++)
					ds1[i]=ds0[i+tTable.Length+2];
				dr.ItemArray=ds1;
				Diff.DataMatrix.Rows.Add(dr);
			}
			_Context.Reader.Close();

			// Two cloned contexts keep both readers open at once; ordering by the constant marker
			// and then emp_id gives ascending emp_id on each side.
			Context _Context2=_Context.Clone();
			Context _Context3=_Context.Clone();
			_Context2.ExecuteReader(sqlA+" order by 1,2");
			_Context3.ExecuteReader(sqlB+" order by 1,2");
			// Merge state per side: rid is the last emp_id read, tsc the row read but not yet
			// placed, bEof whether the reader is finished; a finished side's rid becomes
			// Int32.MaxValue.
			long rid2=0;
			long rid3=0;
			object[] tsc2=null;
			object[] tsc3=null;
			bool bEof2=false;
			bool bEof3=false;
			while(true)
			{
				// Once one side is finished, each pending row of the other side goes straight to
				// its own result.
				if((bEof2==false) && (bEof3!=false) && tsc2!=null)
				{
					DataRow dr=A.DataMatrix.NewRow();
					dr.ItemArray=tsc2;
					A.DataMatrix.Rows.Add(dr);
					tsc2=null;
				}
				else if((bEof2!=false)&&(bEof3==false)&& tsc3!=null)
				{
					DataRow dr=B.DataMatrix.NewRow();
					dr.ItemArray=tsc3;
					B.DataMatrix.Rows.Add(dr);
					tsc3=null;
				}
				else
					if(bEof2==false && tsc2==null)
				{
					bEof2=!_Context2.Reader.Read();			
					if(!bEof2)
					{
						tsc2=new object[tTable.Length+2];
						_Context2.Reader.GetValues(tsc2);
						rid2=(int)tsc2[1];
						if(rid2==rid3)
						{
							tsc2=null;
							tsc3=null;
						}
						else
						{
						}
					}
								else
						rid2=Int32.MaxValue;
				}
					else if(bEof3==false && tsc3==null)
				{
					bEof3=!_Context3.Reader.Read();
					if(!bEof3)
					{
						tsc3=new object[tTable.Length+2];
						_Context3.Reader.GetValues(tsc3);
						rid3=(int)tsc3[1];
						if(rid2==rid3)
						{
							tsc2=null;
							tsc3=null;
						}
						else
						{
						}
					}
											else
						rid3=Int32.MaxValue;
				}
								else
				{
					// Example: new ids 3 and 5, legacy ids 5 and 8: 3 goes to A, the two 5s
					// cancel, and 8 goes to B after the new side runs out.
					if(bEof2!=false && bEof3!=false)
					{
						break;
					}
					else if(rid2<rid3 && tsc3!=null && tsc2!=null)
					{
						DataRow dr=A.DataMatrix.NewRow();
						dr.ItemArray=tsc2;
						A.DataMatrix.Rows.Add(dr);
						tsc2=null;
					}
					else	if(rid3<rid2 && tsc3!=null && tsc2!=null)
					{
						DataRow dr=B.DataMatrix.NewRow();
						dr.ItemArray=tsc3;
						B.DataMatrix.Rows.Add(dr);
						tsc3=null;
					}	
				}
			}
			_Context2.Reader.Close();
			_Context3.Reader.Close();
			
		}
		public string[] PurviewLack
		{
			get
			{
				return null;
			}
		}

		//IQueryObject 成员


		public Salary.Query.QueryResultCollection Execute(Salary.Common.Context.Context _Context, int from, int count)
		{
			// from and count are not used; each call runs a full comparison and appends three more
			// results to CompareResults.
			this.Compare(_Context);
			return this.CompareResults;
		}

		public Salary.DataAccess.RuntimeInfo _RuntimeInfo
		{
			get
			{
				return _info;
			}
		}
		//Query End
	}
}
