/*
 * Matches incoming employee rows against existing employee records by the efc05 column
 * (matchCols[1]), after shortening 18-character values to 15. Match builds a DataSet with four
 * tables: Emp, matchtmp, Dept and Sec. For each source row it first searches the current-period
 * employees, which GetEmp_curDept loads once. If that finds nothing, it queries earlier periods
 * through matchOneFromHis. Each hit becomes one matchtmp row, and a row with no hit goes to Emp
 * marked "未匹配". Every Dept and Sec row is mapped to the DeptID given to the constructor, and the
 * context is closed before Match returns.
 */
using System;
using System.Collections;
using Fetch.Common;
using Salary.Common;
using Salary.Common.Field;
using Salary.Feedback.DataAccess;
using Salary.Common.Context;
using Salary.Common.DataSqlHelper;
using Fetch.Common.ConditionProvide;
using System.Data;
using DataTable = System.Data.DataTable;
using Salary.Common.Scope;
using Salary.Data.Access.DataObjectAccess;
using Salary.Common.Time;
using Salary.Common.Login;
using Salary.Common.SalaryPower;

namespace Special.Lanlefen
{
    /// <summary>
    /// Implements IObjectMatch. SelfMatch is a stub, and all matching work happens in Match.
    /// </summary>
    public class EmployeeMatchForNew : IObjectMatch
    {
        /// <summary>
        /// The seven result columns are used by position everywhere: schema indexes 0..6, the
        /// NoMatch defaults, and copying query rows with source[k]. Both queries select them in
        /// this order, so reordering this array shifts every copied value.
        /// </summary>
        private static string[] resultCols ={ DataField.DeptID.FieldName,DataField.EmpID.FieldName, "dfc00", "efc02", 
            "emp_name", "efc05","employeefix.end_date" };
        private int DeptID;
        private string[] matchCols;
        private string matchname;
        /// <summary>
        /// Lower bound of the history query window in matchOneFromHis.
        /// </summary>
        private DateTime MinDate;
        public string[] MatchCols
        {
            get { return this.matchCols; }

        }
        public string MatchName
        {
            get { return this.matchname; }
        }
       
        /// <summary>
        /// 按身份证匹配，新人员归入指定单位
        /// </summary>
        public EmployeeMatchForNew(int deptID)
        {
            this.DeptID = deptID;
            // Order matters: all four columns must exist in ObjectsData and together form its
            // primary key, and index 1 (efc05) is the column being matched.
            this.matchCols = new string[] { "efc02", "efc05", "emp_name", "dfc00" };
            this.matchname = "新人员匹配";
            this.MinDate = new DateTime(1900, 1, 1);
        }

        //构造结果集的数据结构
        private void BuildDataSet(DataSet result)
        {
            //建 临时表 用于暂存，匹配的所有结果
            DataTable Emp = result.Tables.Add("Emp");
            //匹配结果的 基本信息
            Emp.Columns.Add(resultCols[0], typeof(int));
            // Columns 0..6 hold the source row and columns 7..13 the matched record. "checked"
            // lands at index 14, which is where the 2 * j writes with j = 7 put the match label.
            DataColumn DataColumnEmpid = Emp.Columns.Add(resultCols[1], typeof(int));
            Emp.Columns.Add(resultCols[2], typeof(string));
            Emp.Columns.Add(resultCols[3], typeof(string));
            Emp.Columns.Add(resultCols[4], typeof(string));
            Emp.Columns.Add(resultCols[5], typeof(string));
            Emp.Columns.Add(resultCols[6], typeof(DateTime));


            //匹配源的信息
            Emp.Columns.Add(resultCols[0] + "_match", typeof(int));
            DataColumn DataColumnEmpidMatch = Emp.Columns.Add(resultCols[1] + "_match", typeof(int));
            Emp.Columns.Add(resultCols[2] + "_match", typeof(string));
            Emp.Columns.Add(resultCols[3] + "_match", typeof(string));
            Emp.Columns.Add(resultCols[4] + "_match", typeof(string));
            Emp.Columns.Add(resultCols[5] + "_match", typeof(string));
            Emp.Columns.Add(resultCols[6] + "_match", typeof(DateTime));

            DataColumn DataColumnChecked = Emp.Columns.Add("checked", typeof(string));

            // Clone copies only the schema, and Emp's primary key is set later, so matchtmp has no
            // key and can hold several rows for one source employee.
            DataTable EmpTmp = Emp.Clone();
            EmpTmp.TableName = "matchtmp";

            result.Tables.Add(EmpTmp);

            // Dept and Sec pair each source id with the id it is mapped to.
            result.Tables.Add("Dept");
            result.Tables["Dept"].Columns.Add("dept_id", typeof(int));
            result.Tables["Dept"].Columns.Add("dept_id_match", typeof(int));

            result.Tables.Add("Sec");
            result.Tables["Sec"].Columns.Add("dept_id", typeof(int));
            result.Tables["Sec"].Columns.Add("sec_id", typeof(int));
            result.Tables["Sec"].Columns.Add("dept_id_match", typeof(int));
            result.Tables["Sec"].Columns.Add("sec_id_match", typeof(int));
        }

        /// <summary>
        /// Returns a DataSet with no tables.
        /// </summary>
        public DataSet SelfMatch(Context context, DataTable ObjectsData, DataTable DeptData, DataTable SecData)
        {
            //建 临时表 用于暂存，匹配的所有结果
            DataSet result = new DataSet();

            return result;
        }
        public DataSet Match(Context context, DataTable ObjectsData, DataTable DeptData, DataTable SecData)
        {
            //建 临时表 用于暂存，匹配的所有结果
            DataSet result = new DataSet();

            //构造结果集
            BuildDataSet(result);

            DataTable Emp = result.Tables["Emp"];
            DataTable EmpTmp = result.Tables["matchtmp"];

            //设定 匹配结果的 匹配主键
            DataColumn matchKeyCol = Emp.Columns[resultCols[1]];
            // Adding a second row with an EmpID value already present in Emp throws a
            // ConstraintException.
            Emp.PrimaryKey = new DataColumn[] { matchKeyCol };


            //用于构造缺省的数据行的结果集的列宽
            int resultwide = Emp.Columns.Count;

            //对源表匹配字段数组 构造机构列定义数组
            DataColumn[] mCols = new DataColumn[4];
            // Any missing match column throws before any row is processed.
            for (int i = 0; i < matchCols.Length; i++)
            {
                DataColumn col = ObjectsData.Columns[matchCols[i]];
                if (col == null)
                    throw new Exception("缺少匹配字段" + matchCols[i]);
                mCols[i] = col;
            }

            //设置源表的匹配列 计算主键 并检测匹配字段是否唯一
            try
            {
                // Setting the composite key fails if two rows share the same four values or a key
                // value is null. The original exception text is kept in the new message.
                ObjectsData.PrimaryKey = mCols;
            }
            catch (Exception e)
            {
                throw new Exception(e.ToString() + "\r\n匹配字段不唯一");
            }

            //按源表需要复制的要匹配的结果字段连接数组 构造位置索引数组
            ArrayList ResultIndex = new ArrayList();
            // Records which result columns ObjectsData actually has. For example, if it lacks
            // dept_id, index 0 is skipped and keeps the default 0.
            for (int i = 0; i < resultCols.Length; i++)
            {
                DataColumn col = ObjectsData.Columns[resultCols[i]];
                if (col != null)
                    ResultIndex.Add(i);
            }
            //对未匹配结果 构造缺省的数据行数组
            object[] NoMatch = new object[resultCols.Length];
            NoMatch[0] = 0;
            NoMatch[1] = 0;
            NoMatch[2] = "";
            NoMatch[3] = "";
            NoMatch[4] = "";
            NoMatch[5] = "";
            // The default end_date is the context's current date.
            NoMatch[6] = TimeController.CurrentDate(context);

            //由目标 获取当前人员信息
            DataTable cur_scope = GetEmp_curDept(context);
            string[] matchInfo = new string[1];
            matchInfo[0] = "身份证相同";
            
            //匹配结果集Emp
            for (int i = 0; i < ObjectsData.Rows.Count; i++)
            {
                DataRow source = ObjectsData.Rows[i];
                // Cloning gives each row its own copy of the defaults, leaving NoMatch unchanged
                // for later rows.
                object[] o = (object[])NoMatch.Clone();
                foreach (int l in ResultIndex)
                    o[l] = source[Emp.Columns[l].ColumnName];
                // Single quotes are doubled so the value stays a literal inside the filter. The
                // cast throws if the value is DBNull. For example, an 18-character
                // "ABCDEFGHIJKLMNOPQR" becomes "ABCDEFIJKLMNOPQ".
                string matchcondition = matchCols[1]+"='" + sfz18to15((String)source[matchCols[1]]).Replace("'", "''") + "'";
                // A current-period hit skips the history lookup.
                if (matchOneFromCur(cur_scope, resultwide, o, Emp,EmpTmp, matchcondition, matchInfo[0])) { continue; }
                // The same text is reused as a SQL WHERE fragment for the database query.
                matchcondition = matchCols[1] + "='" + sfz18to15((String)source[matchCols[1]]).Replace("'", "''") + "'";
                if (matchOneFromHis(context, resultwide, o, Emp, EmpTmp, matchcondition, matchInfo[0])) { continue; }
                //建立未匹配的纪录
                object[] a = new object[resultwide];
                int j = 0;
                for (; j < o.Length; j++)
                    a[j] = o[j];
                for (int k = 0; k < o.Length; k++)
                    a[j + k] = NoMatch[k];
                a[2 * j] = "未匹配";
                Emp.Rows.Add(a);
            }

            TimeScope ts = new TimeScope(context);
            for (int i = 0; i < DeptData.Rows.Count; i++)
                result.Tables["Dept"].Rows.Add(new object[] { DeptData.Rows[i]["dept_id"], this.DeptID });

            for (int i = 0; i < SecData.Rows.Count; i++)
            {
                // int.Parse on ToString throws a FormatException for DBNull or non-numeric ids.
                int dept_id = int.Parse(SecData.Rows[i]["dept_id"].ToString());
                int sec_id = int.Parse(SecData.Rows[i]["sec_id"].ToString());
                // Values fill dept_id, sec_id, dept_id_match and sec_id_match, in that order.
                result.Tables["Sec"].Rows.Add(new object[] { dept_id, sec_id, this.DeptID ,1000});
            }
            // Every query in this method runs before this point, so the context is not used again
            // here.
            context.Close();
            //返回结果集
            return result;
        }

        /// <summary>
        /// Builds a SELECT over resultCols using TableClause, which supplies the FROM list, join,
        /// time and version conditions for the context's current TimeScope. It returns the first
        /// filled table, whose columns follow resultCols' order.
        /// </summary>
        private DataTable GetEmp_curDept(Context context)
        {
            //键时间控制器
            TimeScope ts = new TimeScope(context);
            //建表控制器
            TableClause tc = new TableClause();
            //按需匹配的结果字段
            string resultCols1 = String.Join(",", resultCols);
            tc.AddTable(resultCols1);



            //构造查询底层数据的命令文本。
            string commandText = "Select " + resultCols1 + " From " + tc.FromTableString();

            //构造查询条件 用查询条件的基本构造器
            WhereBuilder wb = new WhereBuilder();
            wb.AddAnd(tc.BuildRelationSql());
            wb.AddAnd(tc.BuildTimeSql(ts, context));
            wb.AddAnd(tc.BuildVersionSql(ts, context));

            commandText += wb.EndString();

            //对尚未署名的字段加上专属的表标记
            commandText = tc.AttechFieldPrefix(commandText);

            //获取数据
            DataSet ds = new DataSet();
            IDbCommand cmd = context.GetCommand();
            cmd.CommandText = commandText;
            context.db.Fill(cmd, ds);
            return ds.Tables[0];
        }




        //*****************************************************************************

        private string sfz18to15(string sfz)
        {
            // Drops the characters at positions 6 and 7 and the final character. Any other length
            // is returned unchanged.
            if (sfz.Length == 18)
                return sfz.Substring(0, 6) + sfz.Substring(8, 9);
            else
                return sfz;
        }
        /// <summary>
        /// Returns true if at least one current row satisfies the condition, after adding one
        /// matchtmp row per hit.
        /// </summary>
        private bool matchOneFromCur(DataTable cur_scope, int resultwide, object[] o, DataTable matchresult, DataTable matchtmp, string matchcondition, string matchinfo)
        {
            // DataTable.Select evaluates the condition in memory against the preloaded table.
            DataRow[] sources = cur_scope.Select(matchcondition);//新源表的匹配多行结果
            if (sources.Length > 0)
            {
                foreach (DataRow source in sources)//通过循环 将要匹配的行数据复制到临时结果中。这样可以做到一对多的匹配
                {
                    object[] o1 = new object[resultwide];
                    int j = 0;
                    for (; j < o.Length; j++)
                        o1[j] = o[j];
                    // Relies on cur_scope's columns following resultCols' order, so source[k]
                    // fills match column 7 + k.
                    for (int k = 0; k < o.Length; k++)//将匹配的结果集的数据从原行复制到缺省值数组中
                        o1[j + k] = source[k];
                    // Index 14 is the "checked" column.
                    o1[2 * j] = matchinfo;
                    matchtmp.Rows.Add(o1);
                }
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Same copying as matchOneFromCur, but the rows come from a fresh database query over
        /// earlier periods.
        /// </summary>
        private bool matchOneFromHis(Context context, int resultwide, object[] o, DataTable matchresult, DataTable matchtmp,string matchcondition, string matchinfo)
        {
            TimeScope ts = new TimeScope(context);
            
            // The window runs from 1900-01-01 to one month before the context's current end date,
            // so it reaches periods before the current one.
            ts.FromDate = MinDate;
            ts.ToDate = ts.ToDate.AddMonths(-1);



            //建表控制器
            TableClause tc = new TableClause();
            //构造用于匹配的源表名称字符串
            string tableNameSource = matchcondition;
            // The condition is raw SQL text, already quote-escaped by the caller, and is used both
            // here and in the WHERE clause.
            tc.AddTable(tableNameSource);
      

            
            //按需匹配的结果字段
            string resultCols1 = String.Join(",", resultCols);
            tc.AddTable(resultCols1);


            //构造查询底层数据的命令文本。
            string commandText = "Select " + resultCols1 + " From " + tc.FromTableString();

            //构造查询条件 用查询条件的基本构造器
            WhereBuilder wb = new WhereBuilder();
            //对于源表的查询限定 在此 不包括匹配方式中的条件
            wb.AddAnd(tableNameSource);
            wb.AddAnd(tc.BuildRelationSql());
            wb.AddAnd(tc.BuildTimeSql(ts, context));
            wb.AddAnd(tc.BuildVersionSql(ts, context));

            commandText += wb.EndString();

            //对尚未署名的字段加上专属的表标记
            commandText = tc.AttechFieldPrefix(commandText);

            //获取数据
            DataSet ds1 = new DataSet();
            IDbCommand cmd = context.GetCommand();
            cmd.CommandText = commandText;
            context.db.Fill(cmd, ds1);
            // One query runs per source row that missed the current scope.
            int count_sources = ds1.Tables[0].Rows.Count;
            if (count_sources > 0)
            {
                foreach (DataRow source in ds1.Tables[0].Rows)
                {
                    object[] o1 = new object[resultwide];
                    int j = 0;
                    for (; j < o.Length; j++)
                        o1[j] = o[j];
                    for (int k = 0; k < o.Length; k++)//将匹配的结果集的数据从原行复制到缺省值数组中
                        o1[j + k] = source[k];
                    // The prefix "已停发," marks the match as coming from history rather than the
                    // current period.
                    o1[2 * j] = "已停发,"+matchinfo;
                    matchtmp.Rows.Add(o1);
                }
                return true;
            }
            else
                return false;
        }
        
    }

}
