/*
 * Collects employee rows that match configured conditions into one DataTable, works out two pay
 * amounts per employee from parameter tables and history records, and writes per-employee rows
 * into the "06工资审批表数据信息" extended property. GetBdListFromCondition turns each Condition entry into
 * SQL, optionally inner-joins it to a second query over an earlier period, and appends all results
 * into one table. calcGZ, NewJingYuancalcGZ and GWYFenLeicalcGZ choose amounts by employee type,
 * 岗位 code and department type; SaveToDb maps result columns through fields into the record store
 * or into SPBList. State is shared through fields: context and info come from SetEnv, and bdrq,
 * zxrq, bdyy and bblx are read by the calc and save methods, so they must be set before those
 * calls.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

using System.Data.OleDb;
using System.Data;
using System.Data.SqlClient;

using System.Xml;

using Salary.DataAccess;
using Salary.Common;
using Salary.Common.Context;

using Salary.Common.DataSqlHelper;
using Salary.Common.DataSqlHelper.SchemaBuilder;
using Salary.Common.Enum;
using Salary.Common.Time;

using Salary.Rule;
using Salary.Rule.Parameter;
using Fetch.Common;


namespace Special.Lanlefen.ReportDataProvider
{
	/// <summary>
	/// Implements ICommandCaller through the three read-only properties at the end; the actual row
	/// building is left to BuildOneData, which is virtual and empty here.
	/// </summary>
	public class SpbDataBuilder : ICommandCaller
	{
		/// <summary>
		/// Each key is a category label that becomes the 情况分类 column; each value is a '|'-separated
		/// spec with at least four parts (select fields, formula, extra tables, extra condition) or
		/// exactly eight parts when an earlier-period comparison query is also wanted.
		/// </summary>
		internal NameValueCollection Condition;
		internal Context context;
		internal RuntimeInfo info;
		internal string sql_bdrq;
		internal string bblx;		//--报表类型
		internal int emp_id;
		/// <summary>
		/// bdrq and zxrq are read directly by the calc methods in their fallback history lookups
		/// and by JingYuanZW, so they must hold the current change's dates before those methods
		/// run.
		/// </summary>
		internal DateTime bdrq;
		internal DateTime zxrq;
		/// <summary>
		/// Compared as code strings ("21", "22", "31", "50" to "53") by JingYuanZW and the calc
		/// methods to pick which history record or formula applies; SaveToDb takes its own bdyy
		/// parameter instead of this field.
		/// </summary>
		internal string bdyy;		//--变动原因
		internal int[] gwlxflag=new int[13];			//--出现的职务序列;
        /// <summary>
        /// Passed into GWYFenLeiZXDateTime by GWYFenLeicalcGZ; when true, that method also
        /// considers category-specific dates for an employee whose 职务序列 is 0.
        /// </summary>
        internal bool IsZXFenLei = false;
        internal string oldgwlx = null;
        internal string newgwlx = null;
        internal string SenFen = null;
        /// <summary>
        /// The TaoGaiSJ_* fields default to DateTime.MinValue. GWYFenLeiZXDateTime copies one of
        /// them into TaoGaiSJ and filters with rq &gt;= that value, so a field left at its default
        /// matches every history row.
        /// </summary>
        internal DateTime ZuanZenSiJian=new DateTime();
        internal DateTime CanJiaGongZuoSiJian = new DateTime();
        internal DateTime TaoGaiSJ = new DateTime();
        internal DateTime TaoGaiSJ_FaJian = new DateTime();
        internal DateTime TaoGaiSJ_GongAn = new DateTime();
        internal DateTime TaoGaiSJ_ZhiJi = new DateTime();
        internal DateTime TaoGaiSJ_SiFaFuZhu = new DateTime();
        internal bool IsJunZhuan = false;
        internal string JunZhuanZW;
        internal int JunZhuanZWLD = 0;
        internal string jyzw_new;
        internal string jyzw_old;
        /// <summary>
        /// Key is the source column name in the query result, value is the target field name in the
        /// record store; SaveToDb walks it by index and takes only the first value stored under
        /// each key.
        /// </summary>
        internal NameValueCollection fields; //数据库字段与审批表字段对应关系
        /// <summary>
        /// When non-null, SaveToDb adds each built ListDictionary here instead of saving it,
        /// leaving persistence to whoever owns the list.
        /// </summary>
        public ArrayList SPBList;

		/// <summary>
		/// Read-only view of the source-to-target column map; it must be assigned before SaveToDb
		/// runs, because that method iterates it.
		/// </summary>
		public NameValueCollection Fields
		{
			get{return fields;}
		}
		/// <summary>
		/// Must be called before IsAdd10, SaveToDb or GetEnumName, because those read the context
		/// field rather than taking a context argument.
		/// </summary>
		internal void SetEnv(Context context ,RuntimeInfo info)
		{
			this.context = context;
			this.info = info;
		}
		
		/// <summary>
		/// Builds and runs one query per Condition entry and concatenates the rows into a single
		/// DataTable. The first non-empty result is copied whole, and later results are appended
		/// row by row through ItemArray. All queries must therefore return the same column count
		/// and order: 优先级, 情况分类, emp_id, then that entry's extra fields. Returns null when there
		/// are no conditions or when every query comes back empty.
		/// </summary>
		private DataTable GetBdListFromCondition(Context context,RuntimeInfo info)
		{
			// An empty or missing condition set yields null rather than an empty table, so callers
			// must check for null.
			if((Condition==null)||(Condition.Count==0))
				return null;

			// Stays null until the first query that fills rows; that copy also fixes the column
			// schema for the later appends.
			DataTable dt=null;

			for(int i=0;i<Condition.Count;i++)
			{
				string sql="";
				string tmpsql="";
				string whereclause="";
	
				string tablename="";

                TableClause tc = new TableClause();


				// These three category keys skip the SQL building and jump straight to the fill
				// step with sql still empty.
				switch(Condition.GetKey(i))
				{	
					case "倒级变动":
					case "浮动变动":
					case "加10%变动":
						goto UseDataValue;
					default:
						break;
				}

				// v[0] to v[3] are always read, so a spec with fewer than four '|' parts throws
				// IndexOutOfRangeException; parts 4 to 7 are read only when exactly eight parts
				// exist.
				string[] v=Condition[i].Split('|');

				// This local named fields hides the class-level fields map inside the loop; here
				// it is the extra select-list text for this condition.
				string fields=v[0];	
				string formula=v[1];
				string ljcondition=v[2];
				string execcondition=v[3];

				
				// The loop index becomes 优先级 and the key becomes 情况分类. For example, the third
				// entry keyed "X" yields "select distinct 2 as 优先级, 'X' as 情况分类,
				// employeefix.emp_id,...". The key is embedded as a literal with no quote
				// handling.
				tmpsql+="select distinct ";

				tmpsql+=i.ToString()+" as 优先级,";     

				//---情况分类
				tmpsql+=" '"+Condition.GetKey(i)+"' as 情况分类, ";

				tmpsql+="employeefix.emp_id";

				if(fields!="")
				{
					tmpsql+=","+fields;
				}
				//------------------------		  
				tc.AddTable(tmpsql);


				// The WHERE clause is built as: optional info clause, then the formula (ANDed with
				// the extra condition if one is given), then relation, time and version filters,
				// then one emp_id and validity-window group for each extra table.
				whereclause+=" where ";
	
				//--计算公式
				string clause=info.Clause(context);
				// The runtime clause from info is wrapped in parentheses and followed by "and", so
				// it must not be empty when appended; the check prevents a dangling "()" or
				// leading "and".
				if(clause!="")
				{	
					whereclause+=" ("+clause+") and ";
				}

				string tbtmp=formula;

				// Both the select fragment and the formula are handed to tc before the relation,
				// time, version and FROM builders run, so those builders see every table either
				// part refers to.
				tc.AddTable(tbtmp);

				// Without an extra condition the formula is the whole filter. With one, for
				// example formula "a.x>0" and condition "a.y=1", the text becomes "(a.x>0 and
				// a.y=1 )".
				if(execcondition=="")
					whereclause+="("+tbtmp +") ";
				else
					whereclause+="("+tbtmp+" and "+execcondition+" ) ";

				string relationClause=tc.BuildRelationSql();

				if(relationClause!="")
					whereclause+=" and "+relationClause;
				
				//-----------时间
				

				string tSclause = tc.BuildTimeSql(info.Time, context);
				// Each builder may return an empty string; only non-empty fragments are joined
				// with " and ", so the clause never ends in a bare "and".
				if(tSclause != "")
					whereclause += " and " + tSclause;
				
				//-----------版本
						

				string versionClause=tc.BuildVersionSql(info.Time,context);
				if(versionClause!="")
					whereclause+=" and "+versionClause;
						
				//------多表关联处理
			

				if(ljcondition!="")
				{

					
					// Each comma-separated table name gets its own group tying it to
					// employeefix.emp_id and requiring implement_date <= view point <=
					// disable_date. For "a,b" the WHERE gains two such groups, and ",a,b" is
					// appended to the FROM list.
					string[] temptables=ljcondition.Split(',');
					for(int j=0;j<temptables.Length;j++)
					{
						whereclause+=string.Format(" and ({0}.emp_id = employeefix.emp_id",temptables[j]);
						

						// The view-point date is formatted through context.db.DBString, so the
						// literal follows the database's date syntax.
						whereclause+=string.Format(" and {0}.implement_date <={1}"+
												" and {0}.disable_date>={1})",
												temptables[j],context.db.DBString(info.Time.ViewPoint));
					}
				}

				//--------------------------

				tablename+=" from ";
				// The FROM list comes from every table gathered by tc for the current period; the
				// extra tables are added after it by name only.
				tablename+=tc.FromTableString(info.Time,context);


				if(ljcondition!="")
				{
				
					tablename+=","+ljcondition;
				}



				sql=tmpsql+tablename+whereclause;
				// The prefixing step runs over the whole assembled statement, after select, FROM
				// and WHERE are joined.
				sql=tc.AttechFieldPrefix(sql);

                // With eight parts, a second query for an earlier period is built and inner-joined
                // on emp_id, so only employees present in both result sets survive.
                if (v.Length == 8)
                {
                    //-----进行调资审限的计算，即比较一年前的工改ST与现在的情况 2006.7.5--
                    string addition_fields_old = v[4];
                    string timelimit_tables_old = v[5];
                    string timelimit_tables_id_old = v[6];
                    string timelimit_tablescondition_old = v[7];

                    string sql_old = "";
                    string tmpsql_old = "";
                    string whereclause_old = "";
                    string tablename_old = "";
                    TableClause tc_old = new TableClause();  //表关联处理

                    // A clone of info is used so that changing its Time range does not alter the
                    // info used by the main query or by later loop iterations.
                    RuntimeInfo info_last_year = info.Clone();
                    info_last_year.Time.FromDate = new DateTime(2006, 7, 1);
                    // The clone's range starts at a fixed date and ends at the value PowerTools
                    // gives for LastDayOfMonth of the current FromDate shifted by DateAdd "d" -1.
                    info_last_year.Time.ToDate = PowerTools.DateAdd("d", -1, PowerTools.LastDayOfMonth(
                        info.Time.FromDate
                      ));


                    // This query has no distinct, priority or category columns; it only supplies
                    // emp_id and the extra old-period fields for the join.
                    tmpsql_old += "select ";
                    tmpsql_old += "employeefix.emp_id";

                    if (addition_fields_old != "")
                    {
                        tmpsql_old += "," + addition_fields_old;
                    }
                    tc_old.AddTable(tmpsql_old);


                    whereclause_old += " where ";

                    //--计算公式
                    string clause_old = info_last_year.Clause(context);
                    // The clause is taken from the cloned period, so any date-dependent conditions
                    // in it use the earlier range.
                    if (clause_old != "")
                    {
                        whereclause_old += " (" + clause_old + ") and ";
                    }

                    // Part 5 plays the formula role for the earlier query and is registered with
                    // tc_old so its tables reach the FROM and relation builders.
                    string tbtmp_old = timelimit_tables_old;
                    tc_old.AddTable(tbtmp_old);

                    if (timelimit_tablescondition_old == "")
                        whereclause_old += "(" + tbtmp_old + ") ";
                    else
                        whereclause_old += "(" + tbtmp_old + " and " + timelimit_tablescondition_old + " ) ";

                    string relationClause_old = tc_old.BuildRelationSql();
                    if (relationClause_old != "")
                        whereclause_old += " and " + relationClause_old;

                    // The time and version filters for the earlier query are built from the
                    // current info.Time, while the clause and FROM list use the cloned period.
                    string tSclause_old = tc_old.BuildTimeSql(info.Time, context);
                    if (tSclause_old != "")
                        whereclause_old += " and " + tSclause_old;

                    string versionClause_old = tc_old.BuildVersionSql(info.Time, context);
                    if (versionClause_old != "")
                        whereclause_old += " and " + versionClause_old;

                    //------多表关联处理
                    if (timelimit_tables_id_old != "")
                    {
                        // Same per-table emp_id and validity-window grouping as the main query,
                        // again checked against the current view point.
                        string[] temptables_old = timelimit_tables_id_old.Split(',');
                        for (int j = 0; j < temptables_old.Length; j++)
                        {
                            whereclause_old += string.Format(" and ({0}.emp_id = employeefix.emp_id", temptables_old[j]);
                            whereclause_old += string.Format(" and {0}.implement_date <={1} and {0}.disable_date>={1})",
                                                    temptables_old[j], context.db.DBString(info.Time.ViewPoint));
                        }
                    }

                    tablename_old += " from ";
                    // The FROM list for the earlier query uses the cloned period's Time.
                    tablename_old += tc_old.FromTableString(info_last_year.Time, context);


                    if (timelimit_tables_id_old != "")
                    {

                        tablename_old += "," + timelimit_tables_id_old;
                    }

                    sql_old = tmpsql_old + tablename_old + whereclause_old;
                    sql_old = tc_old.AttechFieldPrefix(sql_old);

                    // Wraps both queries as derived tables p and q. The result carries every
                    // column of both, including two emp_id columns, and that widened layout must
                    // match across every eight-part entry for the row appends below to line up.
                    sql = "select distinct * from (" + sql + ") as p,(" + sql_old + ") as q where p.emp_id = q.emp_id";
                    //此处等于inner join，也可以考虑left join

                }//至此对于每个分类进行的审限计算就完成了

                // Reached both by normal fall-through and by the goto for the three special
                // categories.
                UseDataValue:
				DataSet dsList=new DataSet();				
			
				// Each condition gets a fresh DataSet and command, so results of different
				// conditions never share a table before the merge.
				IDbCommand cmd=context.GetCommand();
				cmd.CommandText=sql;

				// A zero return from Fill means nothing is merged for this condition and dt is
				// left untouched.
				if(context.db.Fill(cmd,dsList)!=0)
				{	
                    //--当第一次获取dt的时候进行一次赋值，后面将其他查询结果进行合并再赋值给dt
					if(dt==null)
						dt=dsList.Tables[0].Copy();
					else
					{
						foreach(System.Data.DataRow r in dsList.Tables[0].Rows)
						{	
							// Rows are copied by value through ItemArray because a DataRow cannot
							// belong to two tables; Rows.Add matches values to dt's columns by
							// position.
							object[] v1=r.ItemArray;
							dt.Rows.Add(v1);
						}
					}
							
				} 

			}
			
			// Returns null when no condition produced rows.
			return dt;
	
		}   
        #region 单个人审批表处理函数集合

        /// <summary>
        /// Deletes every stored record in "06工资审批表数据信息" for the employee. Select("1=1") selects all
        /// rows; the loop keeps moving to the first row and deleting it until none remain, and
        /// SaveDirect then persists the deletions. If nothing is stored, nothing is saved.
        /// </summary>
        public static void ClearAll(Employee e, Context context)
        {
            ExtProperty book = e.GetExtPorperty("06工资审批表数据信息");

            // Select returns the number of matched rows; the delete-and-save step runs only when
            // that number is positive.
            if (book.Select("1=1") > 0)
            {
                //--清除审批表历史纪录
                while (book.First())
                    book.Delete(-1);

                book.SaveDirect(context);
            }


        }

        /// <summary>
        /// Same deletion loop as the overload above, but limited to records whose bdyy equals
        /// eventName. A null eventName is treated as an empty string.
        /// </summary>
        public static void ClearAll(Employee e, string eventName, Context context)
        {
            ExtProperty book = e.GetExtPorperty("06工资审批表数据信息");

            // Single quotes are doubled before the name is placed in the filter literal, so a name
            // such as O'Neil becomes bdyy='O''Neil'.
            if (book.Select(string.Format("bdyy='{0}'",(eventName ?? "").Replace("'", "''") )) > 0)
            {
                //--清除审批表历史纪录
                while (book.First())
                    book.Delete(-1);

                book.SaveDirect(context);
            }

        }

        /// <summary>
        /// Builds one record from the header fields and the query row in data, then either saves it
        /// at once or queues it in SPBList. The bdyy parameter, not the class field, supplies the
        /// change reason.
        /// </summary>
        internal void SaveToDb(Employee e, DateTime bdrq, DateTime zxrq, string bdyy, ListDictionary data)
        {
            ExtProperty book = e.GetExtPorperty("06工资审批表数据信息");

            ListDictionary t = new ListDictionary();

            t["报表类型"] = bblx;
            t["变动日期"] = bdrq;

            //工资标准的变动原因要转换一下			
            string sReason = "";
            // The reason code is translated through a different enumeration for each employee
            // type: 23 for type 1 and 38 for type 2. Any other type skips the lookup.
            if (e.Etype.ID == 1)
                sReason = EnumDataAccess.GetEnumByID(23, context).GetByKey(bdyy);

            if (e.Etype.ID == 2)
                sReason = EnumDataAccess.GetEnumByID(38, context).GetByKey(bdyy);

            // When the lookup gives an empty string, or the type had no lookup, the raw code is
            // stored so the field is never blank.
            if (sReason == "")
                sReason = bdyy;

            t["变动原因"] = sReason;
            // 生成日期 is always written as a fixed far-future sentinel value, not as the current
            // time.
            t["生成日期"] = new DateTime(9999, 12, 31);
            t["执行日期"] = zxrq;


            // Only keys present in fields are copied. A key missing from data gives null, which is
            // stored as null in the target field.
            for (int i = 0; i < fields.Count; i++)
            {
                string field_name = fields.GetKey(i);

                object value = data[field_name]; //data就是SQL查询结果所得的结果集
                string field_name_target = "";
                // GetValues(i)[0] takes the first target name registered under the key, so a key
                // mapped twice writes only its first target.
                field_name_target = this.fields.GetValues(i)[0]; //审批表的目标字段

                
                if (value != null)
                {
                    // Targets whose name starts with "d" are treated as dates: the value must be a
                    // DateTime or the cast throws, and the placeholder date from the data layer is
                    // turned into null so the field is stored empty.
                    if (field_name_target.StartsWith("d"))
                    {
                        //--审批表中所有以d开始的字段都认为是日期型
                        if (((DateTime)value).Equals(new DateTime(1900, 1, 1)))
                            value = null;
                    }
                }
                
                // Values of other fields, and date values that are not the placeholder, are stored
                // unchanged.
                t[field_name_target] = value; //非日期型数据仍然按照之前的情况保留原值
            }

            // With no buffer, each call writes through AcceptSingleListDictionary and SaveDirect
            // right away; with a buffer, nothing reaches the store here.
            if (SPBList == null)
            {
                book.AcceptSingleListDictionary(t, context);
                book.SaveDirect(context);
            }
            else
            {
                SPBList.Add(t);
            }

        }
        #endregion

		/// <summary>
		/// Entry point for the ICommandCaller flow; it only delegates, so all real work depends on
		/// what BuildOneData does in the runtime type.
		/// </summary>
		public void BuildData()
		{
			BuildOneData();
		}

        /// <summary>
        /// Decides whether the extra 10% applies. It loads the employee fresh through a new
        /// Employee and TimeScope, so the answer reflects the stored record rather than the
        /// Employee instance the caller holds. It returns true only when 岗位 is "2" and 执行工资标准 is
        /// "02" (except department type 10 on or after a fixed cutoff date) or is "03", "11" or
        /// "15".
        /// </summary>
        private bool IsAdd10(int emp_id, DateTime date)
        {
            //是否执行事业10%增资，写成自定义函数备用

            //鉴定2018年7月1日后，后勤服务岗事业人员工资提高10%

            Employee emp = new Employee(emp_id);
            // If the employee cannot be bound to the context, the method returns false and no
            // uplift is applied.
            if (!emp.SetEnv(context, new TimeScope(context)))
                return false;

            int etype = emp.Etype.ID;

            bool addten = false;

            if (etype != 2)
            {
                addten = false;
            }

            string sGz = (string)emp["执行工资标准"];
            string gw = (string)emp["岗位"];

            int departmentType = 0;  //部门标准类型
            // A section-level type of 0 means "no override". For example, a section type of 0 with
            // a department type of 3 gives 3, while a section type of 5 gives 5 whatever the
            // department says.
            int departmentType_base = (int)emp.Department["事业标准类型"];
            int sectionDepartmentType = (int)emp.Section["部门事业标准类型"];

            if (sectionDepartmentType == 0)
                departmentType = departmentType_base; //按照部门的基础类型
            else
                departmentType = sectionDepartmentType;//此单位特殊的处理方式

            // Only 岗位 "2" can produce true; every other 岗位 leaves addten false.
            if (gw == "2")
            {
                //后勤服务人员
                if (sGz=="02") //二级执行
                {
                    // For 执行工资标准 "02", department type 10 loses the uplift from the cutoff date
                    // onward; before that date, and for every other department type, it applies.
                    if (departmentType == 10 && date >= new DateTime(2018, 7, 1))  //中国海监
                    {
                        addten =false;
                    }
                    else
                    {
                        addten = true;
                    }
                }
                else if (sGz == "03" || sGz == "11" || sGz=="15")//三级执行
                {
                    addten = true;
                }
            }

            return addten;
        }

		
		/// <summary>
		/// Returns two amounts: index 0 from the 职务 or 岗位 lookup and index 1 from the 级别 lookup,
		/// both starting at 0. A usable zw drives parameter-table lookups chosen by etype, gw and
		/// department type. Otherwise index 0 is copied from the latest matching history record and
		/// index 1 stays 0. Any etype or gw combination not listed leaves the corresponding value
		/// at 0.
		/// </summary>
		internal decimal[] calcGZ(Context context,DateTime date,Employee e,int etype ,string gw ,string zw ,string sfld ,int jb ,int dc ,int dd ,int fd )
		{
			decimal[] ret={0,0};

			ParameterHelper ph=new ParameterHelper();
			

            // Both type values are cast straight to int; the department type used below is the
            // section override when it is non-zero, otherwise the department's own value.
            int departmentType_base = (int)e.Department["事业标准类型"];
            int sectionDepartmentType = (int)e.Section["部门事业标准类型"];
            
            int departmentType = 0;

            if (sectionDepartmentType == 0)
                departmentType = departmentType_base; //按照部门的基础类型；新的人员这里为  null ，故departmentType=departmentType_base
            else
                departmentType = sectionDepartmentType;//此单位特殊的处理方式

          

			// A zw of "新参加", empty or null sends the call to the history-record branch at the end
			// instead of the parameter tables.
			if(zw!="" && zw!=null && zw!="新参加")
			{
				if(etype==1)	//--现职人员
				{
					decimal add10=0;

					// When dd is positive, dd times the step between columns "1" and "2" of level
					// jb is added to the 级别 part later. For example, 500 and 540 with dd = 2 adds
					// 80.
					if(dd>0)
					{
						//水上的虽然名义上为10级，实际上仍旧按照20级的09标准执行工资
                        decimal jb_1= (decimal)ph.GetValue(115, date, new string[] { jb.ToString(), "1" }, "级别工资", context);
                        decimal jb_2 = (decimal)ph.GetValue(115, date, new string[] { jb.ToString(), "2" }, "级别工资", context);
                        add10 = (jb_2 - jb_1) * dd;
					}

                    decimal jbgz_resultMoney = 0; //用于存放根据条件计算的最后的职务或者级别工资数额
                    decimal zwgz_resultMoney = 0;

					// For gw "1" the 职务 amount is keyed by zw and sfld, and the 级别 amount by the
					// level jb+fd and the grade dc. For example, jb 12, fd 2 and dc 3 give the key
					// ("14", "3").
					if(gw=="1")//机关工勤工人
					{
                        //职务工资50%部分
                        string[] tmp = {zw,sfld};
                        zwgz_resultMoney =
                            (decimal)ph.GetValueEx(114, date, tmp, "职务工资", context);

						//级别工资50%部分

                        tmp=new string[] { (jb+fd).ToString(),dc.ToString()};
                        jbgz_resultMoney = (decimal)ph.GetValueEx(115, date, tmp, "级别工资", context);

					}
					// For gw "4" both amounts are keyed by zw, and the 级别 side adds dc as a second
					// key.
					if(gw=="4") //技工
					{
						//等级工资
                        
                        zwgz_resultMoney = (decimal)ph.GetValueEx(118, date, new string[] { zw}, "技术等级工资", context);

						//岗位工资的级别

                        jbgz_resultMoney =(decimal)ph.GetValueEx(117, date, new string[] {zw,dc.ToString()}, "技术工人岗位工资", context);
					}

					// For gw "5" only one lookup is made, keyed by dc, and the 级别 part is zero
					// before add10 is added.
					if(gw=="5")
					{
						//等级工资
						zwgz_resultMoney=(decimal)ph.GetValueEx(119, date, new string[] {dc.ToString()}, "普通工人岗位工资", context);

						//岗位工资级别(后勤服务岗)
                        jbgz_resultMoney = 0;
					}


                    // add10 is applied after the gw branches, so it also lands on gw values that
                    // matched no branch, giving ret = {0, add10}.
                    jbgz_resultMoney += add10;

					ret[0]=zwgz_resultMoney;
					ret[1]=jbgz_resultMoney;

				}

				// This block is separate from the etype 1 block; its starting values come from
				// ret, which is still {0, 0} when etype is 2.
				if(etype==2)	//--现职人员
				{
					decimal uzwgz=ret[0];
					decimal ujbgz=ret[1];

					// Department types 0 and 1 share one set of tables. Each branch sets both
					// amounts, with the 级别 side always keyed by jb+fd as a string.
					if(departmentType==1 || departmentType==0)
					{
						if(gw=="1")
						{
                            uzwgz =(decimal)ph.GetValueEx(126, date, new string[] { zw }, "金额", context);
                            ujbgz =(decimal)ph.GetValueEx(127, date, new string[] { (jb + fd).ToString() }, "金额", context);
						}
						if(gw=="2")
						{
                            uzwgz = (decimal)ph.GetValueEx(129, date, new string[] { zw }, "金额", context);
                            ujbgz = (decimal)ph.GetValueEx(130, date, new string[] { (jb + fd).ToString() }, "金额", context);
						}

						if(gw=="3")
						{
                            uzwgz = (decimal)ph.GetValueEx(132, date, new string[] { zw }, "金额", context);
                            ujbgz = (decimal)ph.GetValueEx(133, date, new string[] { (jb + fd).ToString() }, "金额", context);
						}
						if(gw=="4")
						{
                            uzwgz = (decimal)ph.GetValueEx(139, date, new string[] { "1" }, "岗位工资标准", context);
                            ujbgz = (decimal)ph.GetValueEx(133, date, new string[] { (jb + fd).ToString() }, "金额", context);
						}
					}

					// Types 3 and 4 use their own 岗位工资 tables for the first amount but reuse the
					// same 级别 tables as types 0 and 1.
					if(departmentType==3)
					{
						if(gw=="1")
						{
							uzwgz=(decimal)ph.GetValueEx(169,date,new string[] { zw },"岗位工资",context);
							ujbgz=(decimal)ph.GetValueEx(127,date,new string[] { (jb+fd).ToString() },"金额",context);
						}
						if(gw=="2")
						{
							uzwgz=(decimal)ph.GetValueEx(168,date,new string[] { zw },"岗位工资",context);
							ujbgz=(decimal)ph.GetValueEx(130,date,new string[] { (jb+fd).ToString() },"金额",context);
						}

						if(gw=="3")
						{
							uzwgz=(decimal)ph.GetValueEx(170,date,new string[] { zw },"岗位工资",context);
							ujbgz=(decimal)ph.GetValueEx(133,date,new string[] { (jb+fd).ToString() },"金额",context);
						}
						if(gw=="4")
						{
							uzwgz=(decimal)ph.GetValueEx(171,date,new string[] { "1" },"岗位工资",context);
							ujbgz=(decimal)ph.GetValueEx(133,date,new string[] { (jb+fd).ToString() },"金额",context);
						}

					}

					if(departmentType==4)
					{
						if(gw=="1")
						{
							uzwgz=(decimal)ph.GetValueEx(173,date,new string[] { zw },"岗位工资",context);
							ujbgz=(decimal)ph.GetValueEx(127,date,new string[] { (jb+fd).ToString() },"金额",context);
						}
						if(gw=="2")
						{
							uzwgz=(decimal)ph.GetValueEx(172,date,new string[] { zw },"岗位工资",context);
							ujbgz=(decimal)ph.GetValueEx(130,date,new string[] { (jb+fd).ToString() },"金额",context);
						}

						if(gw=="3")
						{
							uzwgz=(decimal)ph.GetValueEx(174,date,new string[] { zw },"岗位工资",context);
							ujbgz=(decimal)ph.GetValueEx(133,date,new string[] { (jb+fd).ToString() },"金额",context);
						}
						if(gw=="4")
						{
							uzwgz=(decimal)ph.GetValueEx(175,date,new string[] { "1" },"岗位工资",context);
							ujbgz=(decimal)ph.GetValueEx(133,date,new string[] { (jb+fd).ToString() },"金额",context);
						}

					}

					// Type 5 reads the crew-position history for gw "2" and "3"; the other gw
					// values repeat the type 0 and 1 lookups.
					if(departmentType==5)
					{
						if(gw=="1")
						{
                            uzwgz = (decimal)ph.GetValueEx(126, date, new string[] { zw }, "金额", context);
                            ujbgz = (decimal)ph.GetValueEx(127, date, new string[] { (jb + fd).ToString() }, "金额", context);
						}
						if(gw=="2")
						{
                            // Takes the last row of the whole history (Select "1=1" then Last); an
                            // empty 岗位 there falls back to the zw-keyed table used by type 0 and
                            // 1, otherwise a table keyed by 岗位 and 船舶类型 is used.
                            ExtProperty ep=e.GetExtPorperty("06交通部专业技术船员岗位历史记录");
	
							ep.Select("1=1");

							ep.Last();

                            string bczyjszygw = (string)ep["岗位"];
                            string haijunbanshi = (string)ep["船舶类型"];

                            if (bczyjszygw == "" || bczyjszygw == null)
                            {
                                uzwgz = (decimal)ph.GetValueEx(129, date, new string[] { zw }, "金额", context);
                            }
                            else
                            {
                                uzwgz = (decimal)ph.GetValueEx(178, date, new string[]{ bczyjszygw, haijunbanshi}, "岗位工资", context);
                            }
                            ujbgz = (decimal)ph.GetValueEx(130,date,new string[] { (jb+fd).ToString() },"金额",context);
						}
						if(gw=="3")
						{
                            ExtProperty ep=e.GetExtPorperty("06交通部普通船员和潜水员岗位历史记录");
							
							ep.Select("1=1");

							ep.Last();

                            string bczyjszygw = (string)ep["岗位"];
                            string haijunbanshi = (string)ep["船舶类型"];

                            if (bczyjszygw == "" || bczyjszygw == null)
                            {
                                uzwgz = (decimal)ph.GetValueEx(132, date, new string[] { zw }, "金额", context);

                            }
                            else
                            {
                                uzwgz = (decimal)ph.GetValueEx(179, date, new string[] { bczyjszygw, haijunbanshi }, "岗位工资", context);
                            }
                            ujbgz = (decimal)ph.GetValueEx(133,date,new string[] { (jb+fd).ToString() },"金额",context);
						}

						if(gw=="4")
						{
                            uzwgz = (decimal)ph.GetValueEx(139, date, new string[] { "1" }, "岗位工资标准", context);
                            ujbgz = (decimal)ph.GetValueEx(133, date, new string[] { (jb + fd).ToString() }, "金额", context);

						}
					}

					// Types 6 and 7 follow the type 5 pattern, but their crew tables are keyed by
					// 岗位 alone, without 船舶类型.
					if(departmentType==6)
					{
						if(gw=="1")
						{
                            uzwgz = (decimal)ph.GetValueEx(126, date, new string[] { zw }, "金额", context);
                            ujbgz = (decimal)ph.GetValueEx(127, date, new string[] { (jb + fd).ToString() }, "金额", context);
						}
						if(gw=="2")
						{
                            ExtProperty ep = e.GetExtPorperty("06海洋局新专业技术船员岗位历史记录");

							ep.Select("1=1");
							ep.Last();

                            string bczyjszygw = (string)ep["岗位"];

                            if (bczyjszygw == "" || bczyjszygw == null)
                            {
                                uzwgz = (decimal)ph.GetValueEx(129, date,new string[] { zw },"金额",context);

                            }
                            else
                            {
                                uzwgz = (decimal)ph.GetValueEx(181, date, new string[] { bczyjszygw }, "岗位工资", context);
                            }

                            ujbgz = (decimal)ph.GetValueEx(130,date,new string[] { (jb+fd).ToString() },"金额",context);

						}
						if(gw=="3")
						{
                            ExtProperty ep = e.GetExtPorperty("06海洋局普通船员和潜水员岗位历史记录");
							
							ep.Select("1=1");

							ep.Last();

                            string bczyjszygw = (string)ep["岗位"];

                            if (bczyjszygw == "" || bczyjszygw == null)
                            {
                                uzwgz = (decimal)ph.GetValueEx(132,date,new string[] { zw },"金额",context);

                            }
                            else
                            {
                                uzwgz = (decimal)ph.GetValueEx(182, date, new string[] { bczyjszygw }, "岗位工资", context);
                            }

                            ujbgz = (decimal)ph.GetValueEx(133, date, new string[] { (jb + fd).ToString() }, "金额", context);
						}

						if(gw=="4")
						{
                            uzwgz = (decimal)ph.GetValueEx(139, date, new string[] { "1" }, "岗位工资标准", context);
                            ujbgz = (decimal)ph.GetValueEx(133, date, new string[] { (jb + fd).ToString() }, "金额", context);
						}

					}

					if(departmentType==7)
					{
						if(gw=="1")
						{
                            uzwgz = (decimal)ph.GetValueEx(126, date, new string[] { zw }, "金额", context);
                            ujbgz = (decimal)ph.GetValueEx(127, date, new string[] { (jb + fd).ToString() }, "金额", context);
						}
						if(gw=="2")
						{
                            ExtProperty ep = e.GetExtPorperty("06农业局专业技术船员岗位历史记录");
							
							ep.Select("1=1");

							ep.Last();

                            string bczyjszygw = (string)ep["岗位"];

                            if (bczyjszygw == "" || bczyjszygw == null)
                            {
                                uzwgz =(decimal)ph.GetValueEx(129,date,new string[] { zw },"金额",context);
                            }
                            else
                            {
                                uzwgz=(decimal)ph.GetValueEx(183,date,new string[] { bczyjszygw },"岗位工资",context);
                              
                            }
                            ujbgz = (decimal)ph.GetValueEx(130,date,new string[] { (jb+fd).ToString() },"金额",context);

						}
						if(gw=="3")
						{
							ExtProperty ep=e.GetExtPorperty("06农业部普通船员岗位历史记录");
							
							ep.Select("1=1");

							ep.Last();

							
							string bczyjszygw=(string)ep["岗位"];
						
						

							if(bczyjszygw=="" || bczyjszygw==null)
							{
                                uzwgz = (decimal)ph.GetValueEx(132, date, new string[] { zw }, "金额", context);
							}
							else
							{
                                uzwgz = (decimal)ph.GetValueEx(184, date, new string[] { bczyjszygw }, "岗位工资", context);
                            }

                            ujbgz = (decimal)ph.GetValueEx(133, date, new string[] { (jb + fd).ToString() }, "金额", context);
						}

						if(gw=="4")
						{
                            uzwgz = (decimal)ph.GetValueEx(139, date, new string[] { "1" }, "岗位工资标准", context);
                            ujbgz = (decimal)ph.GetValueEx(133, date, new string[] { (jb + fd).ToString() }, "金额", context);
						}
					}
                    // Type 10 matches types 0 and 1 except for gw "2", where the tables switch at
                    // a fixed cutoff date.
                    if (departmentType == 10)
                    {
                        if (gw == "1")
                        {
                            uzwgz = (decimal)ph.GetValueEx(126, date, new string[] { zw }, "金额", context);
                            ujbgz = (decimal)ph.GetValueEx(127, date, new string[] { (jb + fd).ToString() }, "金额", context);
                        }
                        if (gw == "2")
                        {
                            if (date < new DateTime(2018, 7, 1))
                            {
                                uzwgz =(decimal)ph.GetValueEx(129,date,new string[] { zw },"金额",context);
                                ujbgz = (decimal)ph.GetValueEx(130, date, new string[] { (jb + fd).ToString() }, "金额", context);
                            }
                            else
                            {
                                uzwgz = (decimal)ph.GetValueEx(224, date, new string[] { zw }, "金额", context);
                                ujbgz = (decimal)ph.GetValueEx(225, date, new string[] { (jb + fd).ToString() }, "金额", context);
                            }
                            
                        }
                        if (gw == "3")
                        {
                            uzwgz = (decimal)ph.GetValueEx(132, date, new string[] { zw }, "金额", context);
                            ujbgz = (decimal)ph.GetValueEx(133, date, new string[] { (jb + fd).ToString() }, "金额", context);
                        }
                        if (gw == "4")
                        {
                            uzwgz = (decimal)ph.GetValueEx(139, date, new string[] { "1" }, "岗位工资标准", context);
                            ujbgz = (decimal)ph.GetValueEx(133, date, new string[] { (jb + fd).ToString() }, "金额", context);

                        }
                    }

					// The department-based amounts are written back before any uplift, so a
					// department type with no branch here gives {0, 0}.
					ret[0]=uzwgz;
					ret[1]=ujbgz;
						
					//-------

					if((int)e["增10%"]==1)
					{
						// The stored 增10% flag takes precedence; only when it is not 1 is IsAdd10
						// checked, and then only for gw "2". Both amounts are multiplied by 1.1
						// and passed to PowerTools.RoundUp with format "0"; for example, 2345
						// becomes 2579.5 before rounding.
						ret[0] = PowerTools.RoundUp(ret[0] * (decimal)1.1, "0");
						ret[1] = PowerTools.RoundUp(ret[1] * (decimal)1.1, "0");
					}
					else if (IsAdd10(e.EmpID, date) && gw == "2")
					{
                        ret[0] = PowerTools.RoundUp(ret[0] * (decimal)1.1, "0");
                        ret[1] = PowerTools.RoundUp(ret[1] * (decimal)1.1, "0");
					}

				}

			}
			else
			{
				// History fallback for etype 1: it tries three filters in turn (zxrq equal to
				// date, then bdrq before the field bdrq, then zxrq before the field zxrq) and
				// takes 职务工资 from the last row of the first filter that matches anything.
				if(etype==1)
				{	
					//
					//  现职人员
					//
					ExtProperty zzzc_book=e.GetExtPorperty("06工资制度历史记录");
         
					// Each Select replaces the current selection, so Last refers to the most
					// recent filter; if Last returns false, ret[0] stays 0 and the later filters
					// are not tried.
					if(zzzc_book.Select("zxrq="+context.db.DBString(date))>0)	//--当前生效工资
					{
						if(zzzc_book.Last())
						{
							ret[0]=(decimal)zzzc_book["职务工资"];
						}
					}
					else if(zzzc_book.Select("bdrq<"+context.db.DBString(bdrq))>0)	//--考虑变动条目中职务工资发放问题
					{
						if(zzzc_book.Last())
						{
							ret[0]=(decimal)zzzc_book["职务工资"];

						}
					}	
					else if(zzzc_book.Select("zxrq<"+context.db.DBString(zxrq))>0)	//--考虑变动条目中职务工资发放问题
					{
						if(zzzc_book.Last())
						{
							ret[0]=(decimal)zzzc_book["职务工资"];

						}

					}
				
				}

				// Trial-period fallback for etype 2: takes 试用期工资 from the last record with bdrq on
				// or before date, otherwise index 0 stays 0.
				if(etype==2)
				{
					//
					//  试用期人员工资
					//
						
					ExtProperty work_book=e.GetExtPorperty("06工资制度试用期历史记录");
         
					if(work_book.Select("bdrq<="+context.db.DBString(date))>0)
					{
						if(work_book.Last())
						{
							ret[0]=(decimal)work_book["试用期工资"];
						}
					}

				}
              
			}//==================================================
          
            // Index 1 is still 0 on every path through the history fallback.
            return ret;
		}

		/// <summary>
		/// Empty here; BuildData calls it, so a derived type must override it for BuildData to
		/// produce anything.
		/// </summary>
		internal virtual void BuildOneData()
		{
			
		}


        /// <summary>
        /// Returns the date from which the classified pay applies, or a far-future sentinel when
        /// none applies. The GWYType, CanJiaGongZuoSiJian and ZuanZenSiJian arguments are not read;
        /// the IsZXFenLei argument hides the field of the same name. As a side effect it overwrites
        /// the class field TaoGaiSJ with one of the per-category dates.
        /// </summary>
        public DateTime GWYFenLeiZXDateTime(Employee emp, DateTime date, int GWYType, bool IsZXFenLei, DateTime WorkDate, DateTime CanJiaGongZuoSiJian, DateTime ZuanZenSiJian)
        {   //公务员分类转正套改时间计算
            // The sentinel compares later than any real date, so callers testing zxrq > result
            // treat "no date found" as "not yet applied".
            DateTime ln_zxsj = new DateTime(9999, 12, 31);
            int zwlx = 0;

            ExtProperty ep = emp.GetExtPorperty("2017职务序列历史记录");

            // The date is joined into the filter through DateTime.ToString under the current
            // culture, not through DBString, so the filter text follows the thread's culture
            // settings.
            string clause0 = "type>0 and rq<='" + date + "'";

            // The 职务序列 of the last qualifying row is parsed with int.Parse, so a non-numeric or
            // null value throws; with no qualifying row zwlx stays 0.
            if (ep.Select(clause0) > 0)
            {
                ep.Last();
                string zwlx1 = (string)ep["职务序列"];
                zwlx = int.Parse(zwlx1);
            }

            // With zwlx 0, the only way in is IsZXFenLei; the switch then selects nothing and the
            // zwlx > 0 guard skips the lookup, so the sentinel is returned.
            if (zwlx > 0 || IsZXFenLei)//公务员分类 或职务序列不为0
            {
                if (WorkDate >= new DateTime(2006, 7, 1))
                {
                    ExtProperty  jibtgep = null;
                    // Categories 1 and 2, 3 and 4, 5 to 8, and 10 to 12 each share one start date
                    // but read their own history table; the start date is copied into TaoGaiSJ for
                    // the filter below.
                    switch (zwlx)
                    {
                        case 1:
                            TaoGaiSJ = TaoGaiSJ_GongAn;
                            jibtgep = emp.GetExtPorperty("2017公安执法勤务警员职务历史记录");
                            break;
                        case 2:
                            TaoGaiSJ = TaoGaiSJ_GongAn;
                            jibtgep = emp.GetExtPorperty("2017公安警务技术职务历史记录");
                            break;
                        case 3:
                            TaoGaiSJ = TaoGaiSJ_FaJian;
                            jibtgep = emp.GetExtPorperty("2017员额内法官职务历史记录");
                            break; 
                        case 4:
                            TaoGaiSJ = TaoGaiSJ_FaJian;
                            jibtgep = emp.GetExtPorperty("2017员额内检察官职务历史记录");
                            break;
                        case 5:
                            TaoGaiSJ = TaoGaiSJ_SiFaFuZhu;
                            jibtgep = emp.GetExtPorperty("2017法官助理职务历史记录");
                            break;
                        case 6:
                            TaoGaiSJ = TaoGaiSJ_SiFaFuZhu;
                            jibtgep = emp.GetExtPorperty("2017检察官助理职务历史记录");
                            break;
                        case 7:
                            TaoGaiSJ = TaoGaiSJ_SiFaFuZhu;
                            jibtgep = emp.GetExtPorperty("2017法院书记员职务历史记录");
                            break;
                        case 8:
                            TaoGaiSJ = TaoGaiSJ_SiFaFuZhu;
                            jibtgep = emp.GetExtPorperty("2017检察院书记员职务历史记录");
                            break;
                        case 10:
                            TaoGaiSJ = TaoGaiSJ_ZhiJi;
                            jibtgep = emp.GetExtPorperty("2019综合管理类职级历史记录");
                            break;
                        case 11:   
                            TaoGaiSJ = TaoGaiSJ_ZhiJi;
                            jibtgep = emp.GetExtPorperty("2019专业技术类职级历史记录");
                            break;
                        case 12:   
                            TaoGaiSJ = TaoGaiSJ_ZhiJi;
                            jibtgep = emp.GetExtPorperty("2019行政执法类职级历史记录");
                            break; 
                    }
                    if (zwlx > 0)
                    {
                        // Takes the earliest history row dated on or after the category start
                        // date.
                        string clause = "rq>='" + TaoGaiSJ + "'";
                        if (jibtgep.Select(clause) > 0)
                        {
                            jibtgep.First();
                            // The result is PowerTools.FirstDayOfMonth applied to 任职时间 shifted by
                            // DateAdd "m" 1.
                            ln_zxsj = PowerTools.FirstDayOfMonth(PowerTools.DateAdd("m", 1, (DateTime)jibtgep["任职时间"]));
                            // Categories 3 to 8 take the day before that value; categories 1, 2
                            // and 10 to 12 keep it as is.
                            if (zwlx > 2 && zwlx <= 8)
                            {
                                ln_zxsj = ln_zxsj.AddDays(-1);
                            }
                        }
                    }
                }

            }
            return ln_zxsj;//最终都返回一个时间
        }

        /// <summary>
        /// Returns when the 警员职务 pay applies, or a far-future sentinel. It requires the flag "1"
        /// and a WorkDate on or after a fixed cutoff; in this class callers pass the current date
        /// as WorkDate and the employee's 参加工作时间 as CanJiaGongZuoSiJian.
        /// </summary>
        public DateTime JingYuanDateTime(Employee emp, string SFJingYuanTaoGai, DateTime WorkDate, DateTime CanJiaGongZuoSiJian, DateTime ZuanZenSiJian)
        {   //警员职务转正套改时间计算
            DateTime ln_jyzw_zxsj = new DateTime(9999, 12, 31);
            if (SFJingYuanTaoGai == "1"&& WorkDate >= new DateTime(2010, 1, 1))
            {
                ExtProperty ep = emp.GetExtPorperty("2010警员职务记录");
                // && binds tighter than ||. The test is true either for a real 转正时间 on or before
                // the cutoff, or for a 参加工作时间 on or before an earlier fixed date, and it yields
                // the cutoff itself.
                if (ZuanZenSiJian <= new DateTime(2010, 1, 1) && ZuanZenSiJian != new DateTime(1900, 1, 1) || CanJiaGongZuoSiJian <= new DateTime(2005, 6, 30))
                {
                    ln_jyzw_zxsj = new DateTime(2010, 1, 1);
                }
                // A 转正时间 on or after the cutoff uses 执行时间 from the earliest record dated on or
                // after the cutoff. At exactly the cutoff both tests pass, and this one, if a
                // record exists, overrides the first.
                if (ZuanZenSiJian != new DateTime(1900, 1, 1) && ZuanZenSiJian >= new DateTime(2010, 1, 1))
                {
                    string clause = "rq>='" + new DateTime(2010, 1, 1) + "'";
                    if (ep.Select(clause) > 0)
                    {
                        ep.First();
                        ln_jyzw_zxsj = (DateTime)ep["执行时间"];
                    }
                }
            }            
            return ln_jyzw_zxsj;//最终都返回一个时间
        }

        /// <summary>
        /// Returns the 警员职务 to report, starting from the employee's current value. Only when the
        /// flag is "1" and WorkDate passes the cutoff can a record from "2010警员职务记录" replace it.
        /// The choice depends on the class fields bdyy and bdrq.
        /// </summary>
        public string JingYuanZW(Employee emp, string SFJingYuanTaoGai, DateTime WorkDate, DateTime CanJiaGongZuoSiJian, DateTime ZuanZenSiJian)
        {   //警员职务套改后的警员职务
            string jyzw = (string)emp["警员职务"];
            if (SFJingYuanTaoGai == "1" && WorkDate >= new DateTime(2010, 1, 1))
            {
                ExtProperty ep = emp.GetExtPorperty("2010警员职务记录");
                // For reason "21" the same 转正时间 and 参加工作时间 tests as JingYuanDateTime apply; the
                // first branch keeps the current value, and the second takes the earliest record
                // from the cutoff onward.
                if (bdyy == "21")
                {
                    if (ZuanZenSiJian <= new DateTime(2010, 1, 1) && ZuanZenSiJian != new DateTime(1900, 1, 1) || CanJiaGongZuoSiJian <= new DateTime(2005, 6, 30))
                    {
                        jyzw = (string)emp["警员职务"];
                    }
                    if (ZuanZenSiJian != new DateTime(1900, 1, 1) && ZuanZenSiJian >= new DateTime(2010, 1, 1))
                    {
                        string clause = "rq>='" + new DateTime(2010, 1, 1) + "'";
                        if (ep.Select(clause) > 0)
                        {
                            ep.First();
                            jyzw = (string)ep["警员职务"];
                        }
                    }
                }
                else
                {
                    // For every other reason, the last record dated exactly bdrq is used; with no
                    // such record the current value stays.
                    string clause = "rq='" + bdrq + "'";
                    if (ep.Select(clause) > 0)
                    {
                        ep.Last();
                        jyzw = (string)ep["警员职务"];
                    }
                }
            }
            return jyzw;
        }

        //新公务员警员算法
        internal decimal[] NewJingYuancalcGZ(Context context, DateTime date, Employee e, int etype, string gw, string zw, string sfld, int jb, int dc, int dd, int fd, bool Isnew)
        {
            // Same shape as calcGZ, with two differences. For etype 1 and gw "1", stored 职务工资 can
            // replace the table value once the 警员 start date is passed. For etype 2 only
            // department types 0 and 1 have tables, so other types give {0, 0} before the uplift.
            // Its history fallback also drops calcGZ's zxrq = date first attempt.
            decimal[] ret = { 0, 0 };
            ParameterHelper ph = new ParameterHelper();
            // Reads 是否执行警员职务套改, 参加工作时间 and 转正时间 on every call, including the history-fallback path
            // that does not use them; the DateTime casts throw if those values are not DateTime.
            string SFJingYuanTaoGai = (string)e["是否执行警员职务套改"];
            DateTime WorkDate = (DateTime)e["参加工作时间"];
            DateTime ZuanZenSiJian = (DateTime)e["转正时间"];

            int departmentType_base = (int)e.Department["事业标准类型"];
            int sectionDepartmentType = (int)e.Section["部门事业标准类型"];

            int departmentType = 0;

            if (sectionDepartmentType == 0)
                departmentType = departmentType_base; //按照部门的基础类型；新的人员这里为  null ，故departmentType=departmentType_base
            else
                departmentType = sectionDepartmentType;//此单位特殊的处理方式



            if (zw != "" && zw != null && zw != "新参加")
            {
                if (etype == 1)	//--现职人员
                {
                    decimal add10 = 0;

                    if (dd > 0)
                    {
                        //水上的虽然名义上为10级，实际上仍旧按照20级的09标准执行工资
                        decimal jb_1 = (decimal)ph.GetValue(115, date, new string[] { jb.ToString(), "1" }, "级别工资", context);
                        decimal jb_2 = (decimal)ph.GetValue(115, date, new string[] { jb.ToString(), "2" }, "级别工资", context);
                        add10 = (jb_2 - jb_1) * dd;
                    }

                    decimal jbgz_resultMoney = 0; //用于存放根据条件计算的最后的职务或者级别工资数额
                    decimal zwgz_resultMoney = 0;

                    if (gw == "1")//机关工勤工人
                    {
                        //职务工资50%部分
                        string[] tmp = {  zw, sfld                         };
                        zwgz_resultMoney = (decimal)ph.GetValueEx(114, date, tmp, "职务工资", context);

                        //级别工资50%部分
                        tmp = new string[] { (jb + fd).ToString(), dc.ToString()};
                        jbgz_resultMoney = (decimal)ph.GetValueEx(115, date, tmp, "级别工资", context);
                        //警员职务工资部分
                        DateTime ln_jyzw_zxsj = JingYuanDateTime(e, SFJingYuanTaoGai, TimeController.CurrentDate(context), WorkDate, ZuanZenSiJian);
                        // The override applies for reasons "21" and "22", or when zxrq is after
                        // the 警员 start date. Because a sentinel start date is never passed, only
                        // the two reasons trigger it for employees without the flag.
                        if (bdyy == "21" || bdyy == "22" || zxrq > ln_jyzw_zxsj)
                        {
                            ExtProperty work_book = e.GetExtPorperty("06工资制度历史记录");
                            // For a new entry, only a row with zxrq equal to the field zxrq
                            // counts; otherwise the last row before zxrq is used. If neither
                            // exists, the table value stays.
                            if (Isnew)
                            {
                                if (work_book.Select("zxrq=" + context.db.DBString(zxrq)) > 0)
                                {
                                    work_book.Last();
                                    zwgz_resultMoney = (decimal)work_book["职务工资"];
                                }
                            }
                            else if (work_book.Select("zxrq<" + context.db.DBString(zxrq)) > 0)
                            {
                                work_book.Last();
                                zwgz_resultMoney = (decimal)work_book["职务工资"];
                            }
                        }
                    }
                    // The gw "4" and "5" paths and the add10 step match calcGZ exactly.
                    if (gw == "4") //技工
                    {
                        //等级工资
                        zwgz_resultMoney = (decimal)ph.GetValueEx(118, date, new string[] { zw }, "技术等级工资", context);

                        //岗位工资的级别
                        jbgz_resultMoney = (decimal)ph.GetValueEx(117, date, new string[] { zw, dc.ToString() },  "技术工人岗位工资", context);
                    }

                    if (gw == "5")
                    {
                        //等级工资
                        zwgz_resultMoney = (decimal)ph.GetValueEx(119, date, new string[] { dc.ToString() },  "普通工人岗位工资", context);

                        //岗位工资级别(后勤服务岗)
                        jbgz_resultMoney = 0;
                    }


                    jbgz_resultMoney += add10;

                    ret[0] = zwgz_resultMoney;
                    ret[1] = jbgz_resultMoney;
                }

                if (etype == 2)	//--现职人员
                {
                    decimal uzwgz = ret[0];
                    decimal ujbgz = ret[1];

                    if (departmentType == 1 || departmentType == 0)
                    {
                        if (gw == "1")
                        {
                            uzwgz = (decimal)ph.GetValueEx(126, date, new string[] { zw }, "金额", context);
                            ujbgz = (decimal)ph.GetValueEx(127, date, new string[] { (jb + fd).ToString() }, "金额", context);
                        }
                        if (gw == "2")
                        {
                            uzwgz = (decimal)ph.GetValueEx(129, date, new string[] { zw }, "金额", context);
                            ujbgz = (decimal)ph.GetValueEx(130, date, new string[] { (jb + fd).ToString() }, "金额", context);
                        }

                        if (gw == "3")
                        {
                            uzwgz = (decimal)ph.GetValueEx(132, date, new string[] { zw }, "金额", context);
                            ujbgz = (decimal)ph.GetValueEx(133, date, new string[] { (jb + fd).ToString() }, "金额", context);
                        }
                        if (gw == "4")
                        {
                            uzwgz = (decimal)ph.GetValueEx(139, date, new string[] { "1" }, "岗位工资标准", context);
                            ujbgz = (decimal)ph.GetValueEx(133, date, new string[] { (jb + fd).ToString() }, "金额", context);
                        }
                    }

                    //-------
                    ret[0] = uzwgz;
                    ret[1] = ujbgz;
                    // Uplift rules match calcGZ: the stored flag first, then IsAdd10 for gw "2"
                    // only.
                    if ((int)e["增10%"] == 1)
                    {
                        ret[0] = PowerTools.RoundUp(ret[0] * (decimal)1.1, "0");
                        ret[1] = PowerTools.RoundUp(ret[1] * (decimal)1.1, "0");
                    }
                    else if (IsAdd10(e.EmpID, date) && gw == "2")
                    {
                        ret[0] = PowerTools.RoundUp(ret[0] * (decimal)1.1, "0");
                        ret[1] = PowerTools.RoundUp(ret[1] * (decimal)1.1, "0");
                    }
                }
            }
            else
            {
                // Fallback for etype 1: bdrq before the field bdrq first, then zxrq before the
                // field zxrq; only 职务工资 is taken.
                if (etype == 1)
                {

                    ExtProperty zzzc_book = e.GetExtPorperty("06工资制度历史记录");

                    if (zzzc_book.Select("bdrq<" + context.db.DBString(bdrq)) > 0)	//考虑变动条目中职务工资发放问题
                    {
                        if (zzzc_book.Last())
                        {
                            ret[0] = (decimal)zzzc_book["职务工资"];
                        }
                    }
                    else if (zzzc_book.Select("zxrq<" + context.db.DBString(zxrq)) > 0)	//考虑变动条目中职务工资发放问题
                    {
                        if (zzzc_book.Last())
                        {
                            ret[0] = (decimal)zzzc_book["职务工资"];
                        }
                    }
                }
                if (etype == 2)
                {
                    ExtProperty work_book = e.GetExtPorperty("06工资制度试用期历史记录");

                    // Unlike calcGZ, trial-period pay is matched on bdrq strictly before the field
                    // bdrq rather than on or before date.
                    if (work_book.Select("bdrq<" + context.db.DBString(bdrq)) > 0)
                    {
                        if (work_book.Last())
                        {
                            ret[0] = (decimal)work_book["试用期工资"];
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Computes the two amounts for classified civil-servant pay. For etype 1 only gw "1" is
        /// handled, and depending on reason codes, zwtype and a start date from
        /// GWYFenLeiZXDateTime, it mixes parameter-table lookups, a 警员职务 override and stored 分类职务工资
        /// and 分类等级工资 values. The etype 2 path and the history fallback follow NewJingYuancalcGZ.
        /// </summary>
        internal decimal[] GWYFenLeicalcGZ(Context context, DateTime date, Employee e, int etype, string gw, string zw, string sfld, int jb, int dc, int dd, int fd, bool Isnew,int zwtype)
        {
            decimal[] ret = { 0, 0 };
            ParameterHelper ph = new ParameterHelper();
            string SFJingYuanTaoGai = (string)e["是否执行警员职务套改"];
            DateTime bczxsj = new DateTime(1900,1,1);
            DateTime CanJiaGongZuoSiJian = (DateTime)e["参加工作时间"];
            DateTime ZuanZenSiJian = (DateTime)e["转正时间"];
            // Without the flag, bczxsj stays at the placeholder, which is earlier than any normal
            // date, but the 警员 override below also checks the flag, so the placeholder is never
            // used on its own.
            if (SFJingYuanTaoGai == "1")
            {
                bczxsj = JingYuanDateTime(e, SFJingYuanTaoGai, TimeController.CurrentDate(context), CanJiaGongZuoSiJian, ZuanZenSiJian);
            }
            int departmentType_base = (int)e.Department["事业标准类型"];
            int sectionDepartmentType = (int)e.Section["部门事业标准类型"];

            int departmentType = 0;

            if (sectionDepartmentType == 0)
                departmentType = departmentType_base; //按照部门的基础类型；新的人员这里为  null ，故departmentType=departmentType_base
            else
                departmentType = sectionDepartmentType;//此单位特殊的处理方式



            // zwgz and djgz start at 0 and are written to ret at End; gw values other than "1"
            // leave both at 0.
            if (zw != "" && zw != null && zw != "新参加")
            {
                decimal zwgz = ret[0];
                decimal djgz = ret[1];

                if (etype == 1)	//--现职人员
                {
                    if (gw == "1")//机关工勤工人或普通工人
                    {
                        // This local hides the field of the same name, but the call also sets that
                        // field. The start date is looked up with the field bdrq, not with date.
                        DateTime TaoGaiSJ = GWYFenLeiZXDateTime(e, bdrq, zwtype, IsZXFenLei, TimeController.CurrentDate(context), CanJiaGongZuoSiJian, ZuanZenSiJian); //公务员分类转正时间
                        

                        ExtProperty work_book = e.GetExtPorperty("06工资制度历史记录");
                        // The classified path runs only for zwtype above 0 and only when the
                        // reason is "50", "52" or "53" or zxrq is after the start date; otherwise
                        // control drops to the general lookups below.
                        if (zwtype > 0)//只计算公务员
                        {
                            if (bdyy == "50" || bdyy == "52" || bdyy == "53" || zxrq > TaoGaiSJ)
                            {
                                // A new entry takes both stored classified amounts from a row with
                                // zxrq equal to date and then stops. With no such row, both
                                // amounts stay 0.
                                if (Isnew)
                                {
                                    if (work_book.Select("zxrq=" + context.db.DBString(date)) > 0)
                                    {
                                        work_book.Last();
                                        zwgz = (decimal)work_book["分类职务工资"];
                                        djgz = (decimal)work_book["分类等级工资"];
                                    }
                                    goto End;
                                }
                                if (zwtype == 0 && IsZXFenLei && bdyy == "51")//职务晋升
                                {
                                    if (work_book.Select("zxrq=" + context.db.DBString(date)) > 0)
                                    {
                                        work_book.Last();
                                        zwgz = (decimal)work_book["分类职务工资"];
                                        djgz = (decimal)work_book["分类等级工资"];
                                    }
                                    goto End;
                                }
                                else
                                {
                                    // zwtype 3 and 4 skip the table lookups, so unless a later
                                    // step sets them the amounts stay 0.
                                    if (zwtype != 3 && zwtype != 4)
                                    {
                                        string[] tmp_0 = { zw, sfld };
                                        zwgz = (decimal)ph.GetValueEx(114, date, tmp_0, "职务工资", context);
                                        // The level key is jb and the sum dc+fd+dd, unlike calcGZ,
                                        // which adds fd to jb. For example, jb 12, dc 3, fd 1 and
                                        // dd 0 give ("12", "4").
                                        tmp_0 = new string[] { jb.ToString(),(dc + fd + dd).ToString() };
                                        djgz = (decimal)ph.GetValueEx(115, date, tmp_0, "级别工资", context);
                                    }
                                }

                                //公安警员职务工资计算----------------------------------
                                if (SFJingYuanTaoGai == "1" && bczxsj <= date)
                                {
                                    // Once the 警员 start date is on or before date, the 职务 part is
                                    // replaced by the 警员职务 table value keyed by the employee's
                                    // current 警员职务; the 级别 part keeps its value.
                                    string[] tmp = { (string)e["警员职务"] };
                                    zwgz = (decimal)ph.GetValueEx(203, date, tmp, "警员职务工资", context);
                                }

                                // For reason "31" after the start date, the last stored row before
                                // date overrides both amounts, including any 警员 override above.
                                if (work_book.Select("zxrq<" + context.db.DBString(date)) > 0)
                                {
                                    work_book.Last();
                                    if (date > TaoGaiSJ && bdyy == "31")
                                    {
                                        zwgz = (decimal)work_book["分类职务工资"];
                                        djgz = (decimal)work_book["分类等级工资"];
                                    }
                                }
                                // Every classified path ends here, so the general lookups below
                                // run only for zwtype 0 or below, or when the trigger condition
                                // was false.
                                goto End;
                            }
                        }
                  
                        // General path: table lookups as above, then reason "51" takes stored
                        // amounts from the earliest row dated on or after date.
                        if (zwtype != 3 && zwtype != 4)
                        {
                            string[] tmp_0 = { zw, sfld };
                            zwgz = (decimal)ph.GetValueEx(114, date, tmp_0, "职务工资", context);
                            tmp_0 = new string[] { jb.ToString(),(dc + fd + dd).ToString() };
                            djgz = (decimal)ph.GetValueEx(115, date, tmp_0, "级别工资", context);

                            
                        }
                        if (bdyy == "51")
                        {
                            if (work_book.Select("zxrq>=" + context.db.DBString(date)) > 0)
                            {
                                work_book.First();
                                zwgz = (decimal)work_book["分类职务工资"];
                                djgz = (decimal)work_book["分类等级工资"];
                            }
                        }
                        else
                        {
                            // Other reasons reuse the "31" rule: the last row before date
                            // overrides both amounts only when date is after the start date.
                            if (work_book.Select("zxrq<" + context.db.DBString(date)) > 0)
                            {
                                work_book.Last();
                                if (date > TaoGaiSJ && bdyy == "31")
                                {
                                    zwgz = (decimal)work_book["分类职务工资"];
                                    djgz = (decimal)work_book["分类等级工资"];
                                }
                            }
                        }
                    }
                  
                    // Every etype 1 path, including the gotos, writes both amounts here; etype 2
                    // then starts from these values but recomputes them for department types 0 and
                    // 1.
                    End:
                    ret[0] = zwgz;
                    ret[1] = djgz;
                }

                // Department types other than 0 and 1 keep the starting values. For etype 2 those
                // are both 0, and a 1.1 uplift on 0 stays 0.
                if (etype == 2)	//--現職人員
                {
                    decimal uzwgz = ret[0];
                    decimal ujbgz = ret[1];

                    if (departmentType == 1 || departmentType == 0)
                    {
                        if (gw == "1")
                        {
                            uzwgz = (decimal)ph.GetValueEx(126, date, new string[] { zw }, "金额", context);
                            ujbgz = (decimal)ph.GetValueEx(127, date, new string[] { (jb + fd).ToString() }, "金额", context);
                        }
                        if (gw == "2")
                        {
                            uzwgz = (decimal)ph.GetValueEx(129, date, new string[] { zw }, "金额", context);
                            ujbgz = (decimal)ph.GetValueEx(130, date, new string[] { (jb + fd).ToString() }, "金额", context);
                        }

                        if (gw == "3")
                        {
                            uzwgz = (decimal)ph.GetValueEx(132, date, new string[] { zw }, "金额", context);
                            ujbgz = (decimal)ph.GetValueEx(133, date, new string[] { (jb + fd).ToString() }, "金额", context);
                        }
                        if (gw == "4")
                        {
                            uzwgz = (decimal)ph.GetValueEx(139, date, new string[] { "1" }, "岗位工资标准", context);
                            ujbgz = (decimal)ph.GetValueEx(133, date, new string[] { (jb + fd).ToString() }, "金额", context);
                        }
                    }
                    //-------
                    ret[0] = uzwgz;
                    ret[1] = ujbgz;
                    // Same uplift rules as the other calc methods: the stored 增10% flag first,
                    // then IsAdd10 for gw "2" only.
                    if ((int)e["增10%"] == 1)
                    {
                        ret[0] = PowerTools.RoundUp(ret[0] * (decimal)1.1, "0");
                        ret[1] = PowerTools.RoundUp(ret[1] * (decimal)1.1, "0");
                    }
                    else if (IsAdd10(e.EmpID, date) && gw == "2")
                    {
                        ret[0] = PowerTools.RoundUp(ret[0] * (decimal)1.1, "0");
                        ret[1] = PowerTools.RoundUp(ret[1] * (decimal)1.1, "0");
                    }
                }
            }
            else
            {
                // Fallback when zw is empty, null or "新参加": the same bdrq-then-zxrq chain as
                // NewJingYuancalcGZ, filling only index 0.
                if (etype == 1)
                {
                    ExtProperty zzzc_book = e.GetExtPorperty("06工资制度历史记录");
                    if (zzzc_book.Select("bdrq<" + context.db.DBString(bdrq)) > 0)	//--考虑变动条目中职务工资发放问题
                    {
                        if (zzzc_book.Last())
                        {
                            ret[0] = (decimal)zzzc_book["职务工资"];
                        }
                    }
                    else if (zzzc_book.Select("zxrq<" + context.db.DBString(zxrq)) > 0)	//--考虑变动条目中职务工资发放问题
                    {
                        if (zzzc_book.Last())
                        {
                            ret[0] = (decimal)zzzc_book["职务工资"];
                        }
                    }
                }
                if (etype == 2)
                {
                    ExtProperty work_book = e.GetExtPorperty("06工资制度试用期历史记录");

                    // Trial-period pay for etype 2 comes from the last record with bdrq strictly
                    // before the field bdrq.
                    if (work_book.Select("bdrq<" + context.db.DBString(bdrq)) > 0)
                    {
                        if (work_book.Last())
                        {
                            ret[0] = (decimal)work_book["试用期工资"];
                        }
                    }

                }
            }
            return ret;
        }


		/// <summary>
		/// ICommandCaller label shown for this caller; it is a fixed string.
		/// </summary>
		public string CallerDescription
		{
			get{ return "生成审批表数据"; }
		}

		/// <summary>
		/// Always reports the Normal style.
		/// </summary>
		public ICommandCallerStyle CallerStyle
		{
			get{ return ICommandCallerStyle.Normal; }
		}

		/// <summary>
		/// No execution-info XML is provided; the getter always returns null.
		/// </summary>
		public XmlElement ExeInfoContainer
		{
			get{ return null; }
		}

		
		/// <summary>
		/// Looks up the label for code in enumeration id through the context field, so SetEnv must
		/// have run first; the result is whatever GetByKey returns for an unknown code.
		/// </summary>
		internal string GetEnumName(int id, string code)
		{
			Salary.Common.Enum.Enum e=EnumDataAccess.GetEnumByID(id,context);
			return e.GetByKey(code);
		}
	}
}
