/*
 * Copies employee data from the salary database into four tables of a Jet database file, as a
 * background task that reports progress. Run calls BuildT, which walks etype 1 to 4. For each
 * etype, setEtype picks the column map and table name, and Build reads the matching source rows
 * and inserts them one at a time into the target table. Progress goes to BackgroundTaskContainer
 * under BackgroundTaskID, so that ID must be set before Run.
 */
using System;
using System.Data;
using System.Data.OleDb;

using Fetch.Common;
using Fetch.Common.Data;
using Fetch.Common.Data.OleDb;
using Fetch.DatabaseAccess;
using Salary.Common;
using Salary.Common.Context;
using Salary.Common.DataSqlHelper;
using Salary.Common.Format;
using Salary.Common.Time;
using Salary.DataAccess;
using Salary.DataConfig;
using Salary.DataModi;
using Salary.DataModi.BatchTools;
using Salary.DataModi.Form;

namespace Special.Lanlefen
{
	public class TMaker:IBackgroundTask
	{
		private DB TDB;
		private Context context;
		/// <summary>
		/// Column map for the current table: entry [0] is the target column and entry [1] the
		/// source expression; its order sets the column order of both queries.
		/// </summary>
		private string[][] tTable=new string[0][];
		private string tTableName="";
		public TMaker(string output,Context _context)
		{
			context=_context;
			TDB=new DB("oleDb","Provider=Microsoft.Jet.OLEDB.4.0;Data source="+output);

		}

		public void BuildT()
		{
			for(int i=1;i<=4;i++)
			{
				// Percent is 0, 25, 50 and 75 before each table and reaches 100 after the fourth.
				BackgroundTaskContainer.SetPercent(BackgroundTaskID,(i-1)*25);	
				setEtype(i);
				BackgroundTaskContainer.SetMessage(BackgroundTaskID,"开始构造"+tTableName);
				Build(i,context);
				BackgroundTaskContainer.SetPercent(BackgroundTaskID,(i)*25);	
				BackgroundTaskContainer.SetMessage(BackgroundTaskID,"构造完成"+tTableName);
			}
		}

		/// <summary>
		/// 1 maps to T101, 2 to TCGZ1, 3 to T103 and 4 to TCLTGZ1; any other value leaves the
		/// previous map in place.
		/// </summary>
		private void  setEtype(int etype)
		{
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

		private void Build(int etype,Context _Context)
		{
			setEtype(etype);
			string s="select ";
			string st="select ";
			
			
			for(int i=0;i<tTable.Length;i++)
			{
				if(i>0)
				{
					s+=",";
					st+=",";
				}
				// An empty source expression is written back as the literal null, so that target
				// column receives no value.
				if(tTable[i][1]=="") tTable[i][1]="null";
				s+=tTable[i][1];
				st+=tTable[i][0];
			}
			
			TableClause tc=new TableClause();
			tc.AddTable(s);
			WhereBuilder wt=new WhereBuilder();
			wt.AddAnd("etype_id = "+etype);
			wt.AddAnd(tc.BuildRelationSql());

			s+=" from "+tc.FromTableString()+wt.EndString();
			s+=" and "+tc.BuildTimeSql(new TimeScope(_Context),_Context)+" and "+tc.BuildVersionSql(new TimeScope(_Context),_Context);
			s=tc.AttechFieldPrefix(s);

			st+=" from "+tTableName;

			DataSet  ds=new DataSet ();

			IDbConnection con;
			IDbCommand command;

			con=TDB.getConnection();
			command=TDB.getCommand();
			command.Connection=con;
			con.Open();

			command.CommandText =st;
			// Filling from the target table gives the DataSet its columns, so read rows can be
			// added by position.
			TDB.Fill(command,ds,tTableName);

			// The first two mapped columns form the primary key.
			string [] key=new string[]{tTable[0][0],tTable[1][0]};
			DB.SetPrimaryKey(ds.Tables[0],key);

		

				
			_Context.ExecuteReader( s );

			int count=0;
			int total=0;

			while(_Context.Reader.Read())
			{

				object[] ob=new object[tTable.Length];
				_Context.Reader.GetValues(ob);
                
				DataRow dr=ds.Tables[0].NewRow();
				// GetValues returns values in select order, which matches the target columns
				// because both select lists come from the same map.
				dr.ItemArray=ob;
				ds.Tables[0].Rows.Add(dr);

				TDB.Update(con,new DataRow[]{dr});
				

				count++;

				// The message updates every 300 rows and counts only full batches; with 650 rows
				// the last message shows 600.
				if(count==300)
				{
					total+=count;
					count=0;
					BackgroundTaskContainer.SetMessage(BackgroundTaskID,"正在构造"+tTableName+",已完成"+total+"人");
				}


			}
			con.Close();

			
			

		}
		public void Run()
		{
			try
			{
				BuildT();

				BackgroundTaskContainer.TaskFinished(BackgroundTaskID);

			}
			catch(Exception ex)
			{
				// Any exception ends the task through TaskException instead of TaskFinished.
				BackgroundTaskContainer.TaskException(
					BackgroundTaskID,
					ex);
			}
		}
		private Guid _BackgroundTaskID;
		public Guid BackgroundTaskID
		{
			get
			{
				return _BackgroundTaskID;
			}
			set
			{
				_BackgroundTaskID=value;
			}
		}


	}
}
