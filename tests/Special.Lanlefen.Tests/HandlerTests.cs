/*
 * Drives the form executors, the employee matchers, T_Compare and the two T-table makers the way
 * the host calls them, each test on its own Sample.Open context, then reads the stored rows back
 * with SQL. Forms are built by Example.Host.Form from name=value strings, and Executor picks the
 * executor class. CheckForm both validates and saves, and leaves its refusals in ErrorMessages.
 * Batch merges one-row forms so that a single CheckForm adds several employees. Imported, Depts
 * and Secs build the in-memory tables that the matchers pair with stored employees, departments
 * and sections.
 */
using System;
using System.Data;
using System.IO;
using Salary.Common.Context;
using Salary.Common.Time;
using Salary.DataAccess;
using Salary.DataModi.Form;
using Xunit;

namespace Special.Lanlefen.Tests
{
	/// <summary>The forms, matchers, T_Compare and T-table tasks, called as the host calls them.</summary>
	public class HandlerTests
	{
		/// <summary>
		/// Single-row shortcut: builds the form with the given etype and two fixed arguments of 1,
		/// then passes it to the overload below.
		/// </summary>
		static FormExecutor Executor(string kind, Context context, int etype, params string[] values)
		{
			return Executor(kind, context, Example.Host.Form(context, etype, 1, 1, values));
		}

		static FormExecutor Executor(string kind, Context context, Form form)
		{
			RuntimeInfo info = new RuntimeInfo(context);
			TimeScope date = new TimeScope(context);
			// Any kind other than CreateTX or CreateZZ falls through to the normal edit form,
			// which the "Normal" calls rely on.
			if (kind == "CreateTX") return new LanlefenCreateTXEmployeeForm(form, info, date, context);
			if (kind == "CreateZZ") return new LanlefenCreateZZEmployeeForm(form, info, date, context);
			return new LanlefenNormalEmployeeForm(form, info, date, context);
		}

		[Fact]
		public void CreateFormAddsTheEmployeeNumberedInItsSection()
		{
			Context context = Sample.Open();
			FormExecutor form = Executor("CreateZZ", context, 1, "身份证号码=350821199001010013", "人员编号=", "排序编号=2", "身份=1",
				"参加工作时间=2010-01-01", "进入单位时间=2010-01-01", "进入单位原因=1", "姓名=钱程");
			Assert.True(form.CheckForm());
			Assert.Equal("00091", context.ExecuteScalar("select efc02 from employeefix where emp_name='钱程'"));	// after the department's last, 00090
			// 排序编号=2 places the new employee second in the section, so employee 102 is pushed back
			// to 01100003.
			Assert.Equal("01100002", context.ExecuteScalar("select efc11 from employeefix where emp_name='钱程'"));
			Assert.Equal("01100003", context.ExecuteScalar("select euc11 from employeeunfix where emp_id=102"));
		}

		[Fact]
		public void RetireeFormAddsTheRetiree()
		{
			Context context = Sample.Open();
			FormExecutor form = Executor("CreateTX", context, 3, "身份证号码=350821195001010015", "人员编号=", "排序编号=", "离退休类别=01",
				"批准离退时间=2009-12-01", "姓名=钱老");
			Assert.True(form.CheckForm());
			// The retiree gets the same next code, 00091, that a new worker gets in this sample,
			// and is stored with etype 3.
			Assert.Equal("00091|3", context.ExecuteScalar("select efc02||'|'||etype_id from employeefix where emp_name='钱老'"));
		}

		[Fact]
		public void FormsRefuseMissingFieldsAndTakenIdentityNumbers()
		{
			Context context = Sample.Open();
			FormExecutor form = Executor("CreateTX", context, 3, "身份证号码=350821199102020026", "人员编号=", "排序编号=3", "离退休类别=1");
			// Each refusal below yields a one-message list that names the missing or repeated
			// field.
			Assert.False(form.CheckForm());
			Assert.Equal(new[] { "增加人员必须提供进入批准离退时间" }, form.ErrorMessages);
			// the 15-digit form of 张伟's number is his number
			form = Executor("CreateTX", context, 3, "身份证号码=350821650512001", "人员编号=", "排序编号=3", "离退休类别=1", "批准离退时间=2009-12-01");
			Assert.False(form.CheckForm());
			Assert.Equal(new[] { "增加人员必须提供不重复的身份证号码，350821650512001已存在" }, form.ErrorMessages);
			// The edit form refuses a number that another employee holds; its message lacks the
			// 增加人员 prefix that the create forms use.
			form = Executor("Normal", context, 1, "emp_id=103", "身份证号码=350821198506060054", "身份=1");
			Assert.False(form.CheckForm());
			Assert.Equal(new[] { "必须提供不重复的身份证号码，350821198506060054已存在" }, form.ErrorMessages);
			// 参加工作时间 left empty
			form = Executor("CreateZZ", context, 1, "身份证号码=350821199001010013", "人员编号=", "排序编号=", "身份=1",
				"参加工作时间=", "进入单位时间=2010-01-01", "进入单位原因=1", "姓名=钱程");
			Assert.False(form.CheckForm());
			Assert.Equal(new[] { "增加人员必须提供参加工作时间" }, form.ErrorMessages);
			// Changing the 人员编号 of an existing employee is refused outright.
			form = Executor("Normal", context, 1, "emp_id=103", "人员编号=00009");
			Assert.False(form.CheckForm());
			Assert.Equal(new[] { "人员编号不可以修改" }, form.ErrorMessages);
			// A sort number equal to 103's current one passes the check and leaves efc11 as it
			// was.
			form = Executor("Normal", context, 1, "emp_id=103", "身份证号码=350821198709090034", "身份=1", "排序编号=01100001");
			Assert.True(form.CheckForm());
			Assert.Equal("01100001", context.ExecuteScalar("select efc11 from employeefix where emp_id=103"));
		}

		/// <summary>One form of the rows of several one-row forms of the same fields.</summary>
		static Form Batch(params Form[] forms)
		{
			// Copies row 0 of each later form into the first form's table with DataTable.ImportRow
			// and returns that first form, so every form must share its columns. The first form is
			// changed in place.
			for (int i = 1; i < forms.Length; i++) forms[0].Rows.ImportRow(forms[i].Rows.Rows[0]);
			return forms[0];
		}

		[Fact]
		public void CreateFormsTakeBatchesOfSeveralDepartments()
		{
			Context context = Sample.Open();
			string[] zz = { "人员编号=", "身份=1", "参加工作时间=2010-01-01", "进入单位时间=2010-01-01", "进入单位原因=1" };
			Form form = Batch(Example.Host.Form(context, 1, 1, 1, [.. zz, "身份证号码=350821199001010013", "排序编号=", "姓名=钱程"]),
				Example.Host.Form(context, 1, 3, 3, [.. zz, "身份证号码=350821199102020026", "排序编号=二", "姓名=钱多"]));
			// Row 0's sort number becomes DBNull rather than empty, so this batch covers both a
			// null number and the second row's 二, which has no digits.
			form.Rows.Rows[0]["efc11"] = DBNull.Value;
			Assert.True(Executor("CreateZZ", context, form).CheckForm());
			// each after the last number of its own department (00090, 00002, then 00091 and 00090); no sort number, or one without digits: last in the section
			Assert.Equal("00091|01100005", context.ExecuteScalar("select efc02||'|'||efc11 from employeefix where emp_name='钱程'"));
			Assert.Equal("00003|03100001", context.ExecuteScalar("select efc02||'|'||efc11 from employeefix where emp_name='钱多'"));
			string[] tx = { "人员编号=", "离退休类别=01", "批准离退时间=2009-12-01" };
			form = Batch(Example.Host.Form(context, 3, 1, 999, [.. tx, "身份证号码=35082119480808001X", "排序编号=", "姓名=钱老"]),
				Example.Host.Form(context, 3, 2, 999, [.. tx, "身份证号码=350821194707070023", "排序编号=x", "姓名=钱少"]));
			// As above, the first retiree has a null sort number and the second the digitless x;
			// both go to the end of their section, numbered 99000002 and 99000001.
			form.Rows.Rows[0]["efc11"] = DBNull.Value;
			Assert.True(Executor("CreateTX", context, form).CheckForm());
			Assert.Equal("00092|99000002", context.ExecuteScalar("select efc02||'|'||efc11 from employeefix where emp_name='钱老'"));
			Assert.Equal("00091|99000001", context.ExecuteScalar("select efc02||'|'||efc11 from employeefix where emp_name='钱少'"));
			// one number twice in a batch, in its 18- and 15-digit forms
			form = Batch(Example.Host.Form(context, 1, 1, 1, [.. zz, "身份证号码=350821199203030012", "排序编号=", "姓名=甲"]),
				Example.Host.Form(context, 1, 1, 1, [.. zz, "身份证号码=350821920303001", "排序编号=", "姓名=乙"]));
			FormExecutor executor = Executor("CreateZZ", context, form);
			// The duplicate is caught within the batch itself, and the message quotes the second
			// row's 15-digit form.
			Assert.False(executor.CheckForm());
			Assert.Equal(new[] { "增加人员必须提供不重复的身份证号码，350821920303001已存在" }, executor.ErrorMessages);
			form = Batch(Example.Host.Form(context, 3, 1, 999, [.. tx, "身份证号码=350821199203030012", "排序编号=", "姓名=甲"]),
				Example.Host.Form(context, 3, 1, 999, [.. tx, "身份证号码=350821199203030012", "排序编号=", "姓名=乙"]));
			// Two identical 18-digit numbers in one retiree batch are refused in the same way.
			executor = Executor("CreateTX", context, form);
			Assert.False(executor.CheckForm());
			Assert.Equal(new[] { "增加人员必须提供不重复的身份证号码，350821199203030012已存在" }, executor.ErrorMessages);
		}

		static DataTable Imported(params string[] rows)
		{
			// Builds an import table whose rows all sit in dept_id 1, with emp_id numbered 1, 2,
			// 3… in argument order, which is why Rows.Find(1) and Rows.Find(3) below mean the
			// first and third strings. Each string must hold four comma-separated fields (dfc00,
			// efc02, emp_name, efc05), or v[3] throws.
			DataTable emps = new DataTable();
			emps.Columns.Add("dept_id", typeof(int));
			emps.Columns.Add("emp_id", typeof(int));
			foreach (string c in new[] { "dfc00", "efc02", "emp_name", "efc05" }) emps.Columns.Add(c, typeof(string));
			for (int i = 0; i < rows.Length; i++)
			{
				string[] v = rows[i].Split(',');
				emps.Rows.Add(1, i + 1, v[0], v[1], v[2], v[3]);
			}
			return emps;
		}

		static DataTable Depts()
		{
			// One department: id 1, code 001.
			DataTable depts = new DataTable();
			depts.Columns.Add("dept_id", typeof(int));
			depts.Columns.Add("dfc00", typeof(string));
			depts.Rows.Add(1, "001");
			return depts;
		}

		static DataTable Secs()
		{
			// One section: id 1, in department 1.
			DataTable secs = new DataTable();
			secs.Columns.Add("dept_id", typeof(int));
			secs.Columns.Add("sec_id", typeof(int));
			secs.Rows.Add(1, 1);
			return secs;
		}

		[Fact]
		public void EmployeeMatchPairsByCodeNameAndIdentity()
		{
			Context context = Sample.Open();
			// The first string is paired with stored employee 101 and marked 匹配. The second is
			// paired with 102 only in matchtmp, flagged 身份证 不同. The third finds no one and stays
			// 未匹配.
			DataSet result = new EmployeeMatch().Match(context, Imported("001,00001,张伟,35082119650512001X",
				"001,00002,李娜,350821198203150099", "001,00009,无名,350821199001010013"), Depts(), Secs());
			DataTable emp = result.Tables["Emp"];
			// Rows.Find needs a primary key, so the Emp table comes back keyed on the imported
			// emp_id.
			Assert.Equal(101, emp.Rows.Find(1)["emp_id_match"]);
			Assert.Equal("匹配", emp.Rows.Find(1)["checked"]);
			Assert.Equal("未匹配", emp.Rows.Find(3)["checked"]);
			Assert.Equal("身份证 不同", result.Tables["matchtmp"].Rows[0]["checked"]);
			Assert.Equal(102, result.Tables["matchtmp"].Rows[0]["emp_id_match"]);
			Assert.Equal(1, result.Tables["Dept"].Rows[0]["dept_id_match"]);
			Assert.Equal(1, result.Tables["Sec"].Rows[0]["sec_id_match"]);
			// 陈静's number is stored in its 15-digit form; the salary side's 县财政局 has another id, 5
			DataTable depts = Depts(), secs = Secs();
			depts.Rows[0]["dept_id"] = 5;
			secs.Rows[0]["dept_id"] = 5;
			result = new EmployeeMatch().Match(context, Imported("002,00001,陈静,350821197011110043"), depts, secs);
			Assert.Equal("匹配", result.Tables["Emp"].Rows.Find(1)["checked"]);
			Assert.Equal(201, result.Tables["Emp"].Rows.Find(1)["emp_id_match"]);
			Assert.Equal(new object[] { 5, 1, 1, 1 }, result.Tables["Sec"].Rows[0].ItemArray);
		}

		[Fact]
		public void SelfMatchPairsEachRowWithItself()
		{
			Context context = Sample.Open();
			// SelfMatch pairs each imported row with its own ids, here emp_id 1 with 1 and section
			// 1 with 1.
			DataSet result = new EmployeeMatch().SelfMatch(context, Imported("001,00001,张伟,35082119650512001X"), Depts(), Secs());
			Assert.Equal(1, result.Tables["Emp"].Rows[0]["emp_id_match"]);
			Assert.Equal(1, result.Tables["Sec"].Rows[0]["sec_id_match"]);
			// With no imported rows, EmployeeMatchForNew.SelfMatch returns a DataSet without any
			// tables.
			Assert.Empty(new EmployeeMatchForNew(2).SelfMatch(context, Imported(), Depts(), Secs()).Tables);
		}

		[Fact]
		public void EmployeeMatchForNewPairsByIdentityIntoTheDepartment()
		{
			Context context = Sample.Open();
			// Only the first string's identity number is stored, so row 2 stays 未匹配.
			DataSet result = new EmployeeMatchForNew(2).Match(context, Imported("002,00001,陈静,350821197011110043",
				"001,00009,无名,350821199001010013"), Depts(), Secs());
			Assert.Equal(201, result.Tables["matchtmp"].Rows[0]["emp_id_match"]);
			Assert.Equal("未匹配", result.Tables["Emp"].Rows.Find(2)["checked"]);
			// The matched department is 2, the constructor's argument, even though every import
			// row carries dept_id 1.
			Assert.Equal(2, result.Tables["Dept"].Rows[0]["dept_id_match"]);
		}

		[Fact]
		public void TCompareSplitsNewOldAndDiffering()
		{
			Context context = Sample.Open();
			Salary.Query.QueryResultCollection results = new T_Compare(1, new RuntimeInfo(context)).Execute(context, 0, -1);
			// DataMatrix.Select() with no filter returns every row in table order, so the first
			// set must list exactly 102, 103 and 104, in that order.
			Assert.Equal(new object[] { 102, 103, 104 }, Array.ConvertAll(results[0].DataMatrix.Select(), r => r["emp_id"]));
			Assert.Equal(999, results[1].DataMatrix.Rows[0]["emp_id"]);
			// The third set holds two rows; the second is 101, with eun00 of 4.
			Assert.Equal(2, results[2].DataMatrix.Rows.Count);
			Assert.Equal(101, results[2].DataMatrix.Rows[1]["emp_id"]);
			Assert.Equal("4", results[2].DataMatrix.Rows[1]["eun00"].ToString());
		}

		static int Rows(string file, string table)
		{
			// Opens another Context on the output file through Example.Host.Output and counts the
			// rows of the named table; the table name is concatenated into the SQL.
			return Convert.ToInt32(new Context(Example.Host.Output(file)).ExecuteScalar("select count(*) from " + table));
		}

		[Fact]
		public void TMakersWriteTheTTablesOfEachEmployeeType()
		{
			Context context = Sample.Open();
			// A GUID file name in the temp folder keeps each run's output apart; output2 is the
			// same path with 2 appended.
			string output = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db"), output2 = output + "2";
			// Each output file is prepared through Example.Host.Output before a maker writes to
			// it, the same call that Rows uses to reopen it.
			Example.Host.Output(output);
			new TMaker(output, context).Run();
			Assert.Equal(4, Rows(output, "T101"));
			Assert.Equal(5, Rows(output, "TCGZ1"));
			Example.Host.Output(output2);
			NewTMaker maker = new NewTMaker(Path.Combine(AppContext.BaseDirectory, "TTables.xml"), output2, context, new RuntimeInfo(context));
			// The task ID is set before Run, and BackgroundTaskContainer.State is then looked up
			// by that ID to confirm the task finished.
			maker.BackgroundTaskID = Guid.NewGuid();
			maker.Run();
			Assert.True(BackgroundTaskContainer.State(maker.BackgroundTaskID).Finished);
			// T101's row whose T10101 is 00001 carries the stored employee's name in T10103.
			Assert.Equal("张伟", new Context(Example.Host.Output(output2)).ExecuteScalar("select T10103 from T101 where T10101='00001'"));
		}
	}
}
