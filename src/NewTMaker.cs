/*
 * Runs as a background task that, for each query defined in an XML file, runs it against the
 * salary database and copies every result row into a table in an OLE DB output file. Run calls
 * BuildT, which walks the children of the document's last node, turns each into a Query and hands
 * it to Build, reporting progress before and after each one. Build loads the target table from the
 * output file, sets a two-column primary key, then streams rows from the query's SQL and inserts
 * them one by one. Any exception ends the task through TaskException.
 */
using System;
using System.Xml;
using System.Data;
using Salary.Common.Context;
using Salary.DataAccess;
using Salary.Query;
using Fetch.DatabaseAccess;
using Salary.Common.Time;
using Fetch.Common;


namespace Special.Lanlefen
{
    public class NewTMaker : IBackgroundTask
    {
        string tTableName = "";
        DB TDB;
        Context context;
        XmlDocument xml;
        RuntimeInfo info;

        /// <summary>
        /// The XML is loaded at once, so a missing or malformed file fails here rather than in Run.
        /// </summary>
        public NewTMaker(string xmlFile, string output, Context _context, RuntimeInfo info)
        {
            context = _context;
            TDB = new DB("oleDb", "Provider=Microsoft.Jet.OLEDB.4.0;Data source=" + output);
            xml = new XmlDocument();
            xml.Load(xmlFile);
            this.info = info;

        }
        /// <summary>
        /// 构造特殊T表
        /// </summary>
        public void BuildT()
        {
            for (int i = 0; i < xml.LastChild.ChildNodes.Count; i++)
            {
                Query q = new Query();
                Salary.Query.DataAccess.XmlQueryDataAccess.GetQuery(q, xml.LastChild.ChildNodes[i], context);
                // Progress uses integer division: with 4 queries, query i=1 reports 25 before and
                // 50 after.
                BackgroundTaskContainer.SetPercent(BackgroundTaskID, i * 100 / xml.LastChild.ChildNodes.Count);
                BackgroundTaskContainer.SetMessage(BackgroundTaskID, "开始构造" + tTableName);
                Build(q, context);
                BackgroundTaskContainer.SetPercent(BackgroundTaskID, (i + 1) * 100 / xml.LastChild.ChildNodes.Count);
                BackgroundTaskContainer.SetMessage(BackgroundTaskID, "构造完成" + tTableName);
            }
        }

        /// <summary>
        /// 构造第几项 sql查询临时表
        /// </summary>
        private void Build(Query query, Context _Context)
        {
            if (query == null)
            {
                return;
            }
            // Only the first instance's SQL is used for copying rows, while Execute is run to get
            // the table name and key titles; if it yields no results, nothing is written.
            QueryExecutor ex = new QueryExecutor(query, context, info, TimeScope.TimeUnit.Year);
            QueryExecutorInstance inst = ex.ExecuteInstances[0];
            string sqlStr = inst.GetSql(context);
            QueryResultCollection rc = ex.Execute(context);
            if (rc == null || rc.Count == 0)
                return;
            string tName = rc[0].QueryName;

            DataSet ds = new DataSet();
            IDbConnection con = TDB.getConnection();
            IDbCommand com = TDB.getCommand();
            com.Connection = con;
            con.Open();
            com.CommandText = "";
            // Fill loads the table named after the first result into ds, whose columns define the
            // new rows.
            TDB.Fill(com, ds, tName);

            // The key is the first two item titles, so a repeated pair makes Rows.Add throw.
            DB.SetPrimaryKey(ds.Tables[0], rc[0].Items[0].Title, rc[0].Items[1].Title);


            com = _Context.GetCommand();
            // A zero timeout lets a long query run without limit.
            com.CommandTimeout = 0;
            com.CommandText = sqlStr;
            com.Connection.Open();
            IDataReader reader = com.ExecuteReader();
            int j = 0;
            int i = 0;
            while (reader.Read())
            {
                // Values are copied by position, so the SQL columns must match the table's column
                // count and order.
                object[] values = new object[reader.FieldCount];
                reader.GetValues(values);
                DataRow row = ds.Tables[0].NewRow();
                try
                {
                    //如果主键行重复时会报错
                    row.ItemArray = values;
                    ds.Tables[0].Rows.Add(row);
                    // Each row is written to the output file as soon as it is added, not in a
                    // batch.
                    TDB.Update(con, new DataRow[] { row });
                }
                catch (Exception exception)
                {
                    string str = "";
                    for (int k = 0; k < values.Length; k++)
                    {
                        str += "\r\n" + values[k].ToString();
                    }
                    // The exception lists every value of the failing row, one per line, and
                    // reaches Run.
                    throw new Exception("生成" + query.TableName + "时出错，数据如下：" + str, exception);
                }

                j++;
                // The count i is reported every 300 rows, so after 650 rows the message shows 600.
                if (j == 300)
                {
                    i += j;
                    j = 0;
                    BackgroundTaskContainer.SetMessage(BackgroundTaskID, "正在构造" + tTableName + ",已完成" + i + "人");
                }

            }
            com.Connection.Close();
            reader.Close();
            con.Close();
        }

        #region IBackgroundTask 成员

        Guid _BackgroundTaskID;
        public Guid BackgroundTaskID
        {
            get
            {
                return _BackgroundTaskID;
            }
            set
            {
                _BackgroundTaskID = value;
            }

        }

        /// <summary>
        /// 任务开始执行方法
        /// </summary>
        public void Run()
        {
            try
            {
                BuildT();
                // Finished is reported only when every query has been built.
                BackgroundTaskContainer.TaskFinished(BackgroundTaskID);
            }
            catch (Exception e)
            {
                BackgroundTaskContainer.TaskException(BackgroundTaskID, e);
            }
        }

        #endregion
    }


}
