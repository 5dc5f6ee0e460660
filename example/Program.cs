// The example host: opens the stand-in database, builds the Context and calls one plug-in entry the way the salary system does.
using System;
using System.IO;
using System.Xml;
using Fetch.DatabaseAccess;
using Salary.Common.Context;
using Special.Lanlefen;

namespace Example
{
	/// <summary>
	/// Every entry takes args[0] as the database file and args[1] as its name, then reads its own
	/// arguments from args[2] on at fixed positions; any exception ends in Main's catch.
	/// </summary>
	public static class Host
	{
		/// <summary>
		/// Printed with exit code 1 when there are no arguments, the entry is unknown or caculate
		/// names an unknown rule, and with 0 when only the database file is given, after Open has
		/// created it.
		/// </summary>
		const string Usage = @"usage: dotnet run --project example -- <db file> <entry> <args...>
entries:
  action <emp_id> <command>           Action.Execute, as the salary system runs a command on an employee
  distsubsidy <salary> <地区类别>      PublicDefine.ComputeDistSubsidy
  pxbh <emp_id> <n>                   PXBH.SetRYPX: give the employee sort number n in its section
  caculate <rule> <emp_id>            <rule>.Caculate: XZRule, NewXZRule, SYRule, NewSYRule, PlayerRule
  compare <rule> <emp_id>             <rule>.Compare: NewXZRule, NewSYRule, PlayerRule
  shenzhi <emp_id>                    ShenZhiGongZuoJinTie_SY201111.Execute: the 2011 工作性津贴 years
  form <executor> <etype> <dept_id> <sec_id> <字段=值>...
                                      CheckForm of a form of one row: CreateTX, CreateZZ, Normal (emp_id=<id>)
  match <matcher> <dfc00,efc02,姓名,身份证>...
                                      Match of imported employees: EmployeeMatch, EmployeeMatchForNew:<dept_id>
  tcompare <etype>                    T_Compare.Execute: the T table against the system's data
  tmaker <output file>                TMaker.Run: writes the T tables to the output database
  newtmaker <output file> [xml]       NewTMaker.Run with the T-table layout (TTables.xml)
  retire <class> <emp_id> <离休|退休|退职> <批准离退时间> [arguments of LiXiu/TuiXiu/TuiZhi...]
                                      the retirement of Etype1To3, Etype2To4, NewEtype1To3 or NewEtype2To4
  punish <ChuFenChuFaTo3|ChuFenChuFaTo4> <emp_id>
                                      Execute: a retiree's 处分 and 处罚 reduce the pension
  tempbug                             TempBug.Execute: repairs employeefix rows that hold only keys
  empdel <emp_id> <变动日期> <执行日期> <变动原因>
                                      EmpDel.BuildData: the 减员信息表";

		/// <summary>Opens the database file, creating it from schema.sql and sample.sql when it does not exist.</summary>
		public static Context Open(string file)
		{
			// Checked before DB opens the file, because opening a SQLite connection creates it;
			// checked afterwards, the file would always exist and the scripts would never run.
			bool fresh = !File.Exists(file);
			DB db = new DB("sql", "Data source=" + file);
			// The three scripts run in this order, each as one command; if one fails, the file is
			// left behind, and the next Open takes it as existing and runs none of them.
			if (fresh)
				foreach (string script in new[] { "ttables.sql", "schema.sql", "sample.sql" })
					db.NewCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, script))).ExecuteNonQuery();
			Context context = new Context(db);
			context.Logon = "example";
			return context;
		}

		/// <summary>The output database of the T tables: created with their tables when it does not exist.</summary>
		public static DB Output(string file)
		{
			bool fresh = !File.Exists(file);
			DB db = new DB("oleDb", "Data source=" + file);
			// Only ttables.sql runs here, so the output file holds just the T tables that the
			// makers write and RunTask counts.
			if (fresh) db.NewCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ttables.sql"))).ExecuteNonQuery();
			return db;
		}

		/// <summary>A form of the named fields with one row: dept_id, sec_id and the values (emp_id=N names the employee).</summary>
		public static Salary.DataModi.Form.Form Form(Context context, int etype, int dept, int sec, string[] values)
		{
			// Field titles of the form, in argument order; emp_id=N names the row's employee and
			// is not a form field.
			System.Collections.ArrayList fields = new System.Collections.ArrayList();
			// A value with no '=' makes IndexOf give -1 and Substring throw, which Main reports
			// with exit code 2.
			foreach (string v in values)
				if (!v.StartsWith("emp_id=")) fields.Add(v.Substring(0, v.IndexOf('=')));
			Salary.DataModi.Form.Form form = new Salary.DataModi.Form.Form(context, etype, (string[])fields.ToArray(typeof(string)));
			System.Data.DataRow row = form.Rows.NewRow();
			row["dept_id"] = dept;
			row["sec_id"] = sec;
			foreach (string v in values)
			{
				// Split at the first '=', so the value may contain more of them: 备注=a=b gives the
				// name 备注 and the value a=b.
				string name = v.Substring(0, v.IndexOf('=')), value = v.Substring(v.IndexOf('=') + 1);
				// A title maps to the FieldName of the form item whose ColumnField.Title equals
				// it; an unknown title makes FindIndex give -1 and the indexing throw.
				string column = name == "emp_id" ? name : form.Items[Array.FindIndex(form.Items, i => i.ColumnField.Title == name)].ColumnField.FieldName;
				// An empty value leaves a non-string column DBNull, since Convert.ChangeType
				// cannot turn "" into a number or date; a string column stores "". Conversion uses
				// the current culture.
				if (value != "" || form.Rows.Columns[column].DataType == typeof(string)) row[column] = Convert.ChangeType(value, form.Rows.Columns[column].DataType);
			}
			form.Rows.Rows.Add(row);
			return form;
		}

		/// <summary>
		/// Fills the table Result of a new DataSet through the context's DB, so Tables[0] is that
		/// table.
		/// </summary>
		public static System.Data.DataTable Query(Context context, string sql)
		{
			System.Data.DataSet ds = new System.Data.DataSet();
			System.Data.IDbCommand cmd = context.GetCommand();
			cmd.CommandText = sql;
			context.db.Fill(cmd, ds, "Result");
			return ds.Tables[0];
		}

		public static void Print(System.Data.DataTable table)
		{
			Console.WriteLine(table.TableName + ": " + table.Rows.Count + " rows");
			// Dates print as yyyy-MM-dd without the time, DBNull prints as an empty string, and
			// other values print through Convert.ToString.
			foreach (System.Data.DataRow row in table.Rows)
				Console.WriteLine("  " + string.Join(" | ", Array.ConvertAll(row.ItemArray, v => v is DateTime d ? d.ToString("yyyy-MM-dd") : Convert.ToString(v))));
		}

		/// <summary>Runs a background task as the host's container does and prints its state and the output's row counts.</summary>
		static void RunTask(Salary.DataAccess.IBackgroundTask task, string output)
		{
			// A new id for each run, so the state read below belongs to this task; State makes a
			// blank entry for an id that never reported, which prints as not finished 0%.
			task.BackgroundTaskID = Guid.NewGuid();
			task.Run();
			Salary.DataAccess.BackgroundTaskState state = Salary.DataAccess.BackgroundTaskContainer.State(task.BackgroundTaskID);
			Console.WriteLine((state.Finished ? "finished" : "not finished") + " " + state.Percent + "% " + state.Message);
			if (state.Exception != null) Console.WriteLine("exception: " + state.Exception.Message);
			// A second connection on the output file counts the rows of four T tables; a table
			// missing from that file makes the count throw.
			Context outputContext = new Context(new DB("oleDb", "Data source=" + output));
			foreach (string t in new[] { "T101", "TCGZ1", "T103", "TCLTGZ1" })
				Console.WriteLine(t + ": " + outputContext.ExecuteScalar("select count(*) from " + t) + " rows");
		}

		/// <summary>
		/// Exit codes are 0 after an entry ran, 1 for the usage text and 2 when an exception was
		/// caught. Open runs before the entry is checked, so any call with a file name creates the
		/// database.
		/// </summary>
		public static int Main(string[] args)
		{
			if (args.Length == 0) { Console.WriteLine(Usage); return 1; }
			Context context = Open(args[0]);
			if (args.Length == 1) { Console.WriteLine(Usage); return 0; }
			// The ExeInfo element, made the root of its document, is the log that the plug-ins
			// append to; its OuterXml is printed after the entries that take it.
			XmlElement container = new XmlDocument().CreateElement("ExeInfo");
			container.OwnerDocument.AppendChild(container);
			try
			{
				switch (args[1])
				{
					case "action":
						// The command is every argument after the emp_id joined by spaces, so it
						// can be given unquoted.
						Special.Lanlefen.Action action = new Special.Lanlefen.Action(int.Parse(args[2]), string.Join(" ", args[3..]));
						action.ExeInfoContainer = container;
						try
						{
							Console.WriteLine(action.Execute(context));
						}
						finally
						{
							// Runs even when Execute throws, so the message and the log are shown
							// before the exception reaches the outer catch.
							if (action.Message != "") Console.WriteLine("Message: " + action.Message);
							Console.WriteLine(container.OuterXml);
						}
						break;
					case "caculate":
						// Binds the chosen rule's static Caculate; an unknown name gives null, and
						// then the usage text with exit code 1.
						Func<int, Context, XmlElement, bool> caculate = args[2] switch
						{
							"XZRule" => XZRule.Caculate,
							"NewXZRule" => NewXZRule.Caculate,
							"SYRule" => SYRule.Caculate,
							"NewSYRule" => NewSYRule.Caculate,
							"PlayerRule" => PlayerRule.Caculate,
							_ => null
						};
						if (caculate == null) { Console.WriteLine(Usage); return 1; }
						Console.WriteLine(caculate(int.Parse(args[3]), context, container));
						Console.WriteLine(container.OuterXml);
						break;
					case "form":
						// args[3] is the etype, args[4] the dept_id and args[5] the sec_id; the
						// field values start at args[6].
						Salary.DataModi.Form.Form form = Form(context, int.Parse(args[3]), int.Parse(args[4]), int.Parse(args[5]), args[6..]);
						Salary.Common.Time.TimeScope date = new Salary.Common.Time.TimeScope(context);
						Salary.DataAccess.RuntimeInfo info = new Salary.DataAccess.RuntimeInfo(context);
						// Any executor name other than CreateTX and CreateZZ runs the Normal form.
						Salary.DataModi.Form.FormExecutor executor = args[2] switch
						{
							"CreateTX" => new LanlefenCreateTXEmployeeForm(form, info, date, context),
							"CreateZZ" => new LanlefenCreateZZEmployeeForm(form, info, date, context),
							_ => new LanlefenNormalEmployeeForm(form, info, date, context)
						};
						bool passed = executor.CheckForm();
						Console.WriteLine(passed ? "passed" : "refused: " + string.Join("; ", executor.ErrorMessages));
						// Only a passed form lists the section's current rows (end_date
						// 9999-12-31) ordered by efc11; args[5] has already been parsed as an int,
						// so the SQL gets a number.
						if (passed)
							Print(Query(context, "select emp_id, emp_name, efc02, efc11, efc05 from employeefix where sec_id=" + args[5] + " and end_date='9999-12-31' order by efc11"));
						break;
					case "match":
						// "EmployeeMatchForNew:" is 20 characters long, so Substring(20) is the
						// dept_id: EmployeeMatchForNew:7 gives 7.
						Salary.Feedback.DataAccess.IObjectMatch matcher = args[2].StartsWith("EmployeeMatchForNew:")
							? new EmployeeMatchForNew(int.Parse(args[2].Substring(20))) : new EmployeeMatch();
						System.Data.DataTable emps = new System.Data.DataTable("Imported"), depts = new System.Data.DataTable("Dept"), secs = new System.Data.DataTable("Sec");
						emps.Columns.Add("dept_id", typeof(int)); emps.Columns.Add("emp_id", typeof(int));
						foreach (string c in new[] { "dfc00", "efc02", "emp_name", "efc05" }) emps.Columns.Add(c, typeof(string));
						depts.Columns.Add("dept_id", typeof(int)); depts.Columns.Add("dfc00", typeof(string));
						secs.Columns.Add("dept_id", typeof(int)); secs.Columns.Add("sec_id", typeof(int));
						// Each argument is dfc00,efc02,姓名,身份证; each new dfc00 gets a dept row
						// numbered from 1, and each employee gets emp_id i-2. Arguments A,…; B,…;
						// A,… give depts A=1 and B=2 and employees 1, 2 and 3 in depts 1, 2 and 1.
						// The Sec table stays empty, and an argument with fewer than four parts
						// throws.
						for (int i = 3; i < args.Length; i++)
						{
							string[] v = args[i].Split(',');
							if (depts.Select("dfc00='" + v[0] + "'").Length == 0) depts.Rows.Add(depts.Rows.Count + 1, v[0]);
							emps.Rows.Add(depts.Select("dfc00='" + v[0] + "'")[0]["dept_id"], i - 2, v[0], v[1], v[2], v[3]);
						}
						foreach (System.Data.DataTable t in matcher.Match(context, emps, depts, secs).Tables) Print(t);
						break;
					case "tcompare":
						Salary.Query.QueryResultCollection results = new T_Compare(int.Parse(args[2]), new Salary.DataAccess.RuntimeInfo(context)).Execute(context, 0, -1);
						for (int i = 0; i < results.Count; i++)
						{
							Console.WriteLine(results[i].QueryName);
							Print(results[i].DataMatrix);
						}
						break;
					case "tmaker":
						// Called first so that the output file exists with its T tables before the
						// task writes to it; the DB it returns is not kept.
						Output(args[2]);
						RunTask(new TMaker(args[2], context), args[2]);
						break;
					case "newtmaker":
						Output(args[2]);
						// Without a layout argument, the TTables.xml beside the program is read.
						RunTask(new NewTMaker(args.Length > 3 ? args[3] : Path.Combine(AppContext.BaseDirectory, "TTables.xml"), args[2], context,
							new Salary.DataAccess.RuntimeInfo(context)), args[2]);
						break;
					case "compare":
						// Unlike caculate, an unknown rule name falls to NewXZRule.Compare; the
						// brackets show an empty result as [].
						Func<int, Context, XmlElement, string> compare = args[2] switch
						{
							"NewSYRule" => NewSYRule.Compare,
							"PlayerRule" => PlayerRule.Compare,
							_ => NewXZRule.Compare
						};
						Console.WriteLine("[" + compare(int.Parse(args[3]), context, container) + "]");
						break;
					case "shenzhi":
						string name = "";
						// Execute fills name through ref, and it is printed after the result.
						Console.WriteLine(ShenZhiGongZuoJinTie_SY201111.Execute(int.Parse(args[2]), ref name, context, container) + " " + name);
						Print(Query(context, "select xh, gwdy, rzsj, rznx, gzxjt, bz from [Ext_2011事业管理津贴套改信息] where emp_id=" + args[2] + " order by sort_index"));
						break;
					case "retire":
						Salary.DataAccess.Employee retiree = new Salary.DataAccess.Employee(int.Parse(args[3]));
						DateTime approved = DateTime.Parse(args[5]);
						object retire = args[2] switch
						{
							"Etype1To3" => new Etype1To3(retiree, args[4], approved, context),
							"Etype2To4" => new Etype2To4(retiree, args[4], approved, context),
							"NewEtype1To3" => new NewEtype1To3(retiree, args[4], approved, context),
							_ => new NewEtype2To4(retiree, args[4], approved, context)
						};
						// The method follows args[4]: 离休 gives LiXiu, 退职 gives TuiZhi, and
						// anything else gives TuiXiu.
						System.Reflection.MethodInfo kind = retire.GetType().GetMethod(args[4] == "离休" ? "LiXiu" : args[4] == "退职" ? "TuiZhi" : "TuiXiu");
						// Each parameter takes args[6 + its position] converted to its type: for
						// (decimal, int), args[6] is read as a decimal and args[7] as an int.
						// Exceptions arrive wrapped in TargetInvocationException, whose inner
						// exception Main also prints.
						string refused = (string)kind.Invoke(retire, Array.ConvertAll(kind.GetParameters(), p => Convert.ChangeType(args[6 + p.Position], p.ParameterType)));
						// A non-empty string is the refusal, and then nothing is calculated or
						// written.
						if (refused != "") { Console.WriteLine("refused: " + refused); break; }
						((dynamic)retire).Calculate();
						// For the New classes, the 离退休 report is built from the calculated
						// retirement object before EmpUpdate writes the employee.
						if (retire is NewEtype1To3 || retire is NewEtype2To4)
						{
							Special.Lanlefen.ReportDataProvider.Lituixiu spb = new Special.Lanlefen.ReportDataProvider.Lituixiu(context, retiree.EmpID, approved, approved, args[4]);
							spb.SetManager((dynamic)retire);
							spb.BuildData();
						}
						((dynamic)retire).EmpUpdate();
						// Shows the current rows (end_date 9999-12-31) of both tables, joined by
						// emp_id.
						Print(Query(context, "select etype_id 人员类型, sec_id 科室, eua42 基本离退休费, eun19 计发比例, eua40 固定工资, eua41 活工资, eua60 省退休生活补贴, eun25 特殊贡献等加发比例 from employeefix join employeeunfix using (emp_id) where emp_id=" + args[3] + " and employeefix.end_date='9999-12-31' and employeeunfix.end_date='9999-12-31'"));
						break;
					case "punish":
						Salary.DataAccess.Employee punished = new Salary.DataAccess.Employee(int.Parse(args[3]));
						// Any name other than ChuFenChuFaTo4 runs ChuFenChuFaTo3.
						if (args[2] == "ChuFenChuFaTo4") new ChuFenChuFaTo4(punished, context).Execute();
						else new ChuFenChuFaTo3(punished, context).Execute();
						Print(Query(context, "select euc28 享受离退休待遇的职级, eua54 处分处罚扣减离退休费 from employeeunfix where emp_id=" + args[3] + " and end_date='9999-12-31'"));
						break;
					case "tempbug":
						new TempBug(context).Execute();
						// Prints how many employeefix rows still have no emp_name after the run.
						Console.WriteLine("employeefix rows with no name: " + context.ExecuteScalar("select count(*) from employeefix where emp_name is null"));
						break;
					case "empdel":
						// The arguments are emp_id, 变动日期, 执行日期 and 变动原因; the dates are parsed in
						// the current culture.
						new Special.Lanlefen.ReportDataProvider.EmpDel(context, int.Parse(args[2]), DateTime.Parse(args[3]), DateTime.Parse(args[4]), args[5]).BuildData();
						Print(Query(context, "select * from [Ext_06工资审批表数据信息] where emp_id=" + args[2] + " order by sort_index"));
						break;
					case "distsubsidy":
						Console.WriteLine(PublicDefine.ComputeDistSubsidy(decimal.Parse(args[2]), args[3], context));
						break;
					case "pxbh":
						Console.WriteLine(new PXBH(context).SetRYPX(int.Parse(args[2]), int.Parse(args[3])));
						break;
					default:
						Console.WriteLine(Usage);
						return 1;
				}
				return 0;
			}
			catch (Exception e)
			{
				// Prints the exception and each inner exception on its own line, with stack traces
				// only when the TRACE environment variable is set to any value.
				for (Exception x = e; x != null; x = x.InnerException)
					Console.WriteLine(x.GetType().Name + ": " + x.Message + (Environment.GetEnvironmentVariable("TRACE") != null ? x.StackTrace : ""));
				return 2;
			}
		}
	}
}
