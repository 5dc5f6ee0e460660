// Stand-in for the salary system's formula engine (Salary.Rule): a rule is rows of rule_item (rule id, order, employee
// field, SQL expression over the coded columns); executing it sets each field of each employee in the scope, in order.
using System;
using System.Collections;
using System.Data;
using System.Xml;
using Salary.Common.Context;
using Salary.Common.DataSqlHelper;
using Salary.Common.Time;
using Salary.DataAccess;

namespace Salary.Common.ExecuteInfo
{
	/// <summary>The log of a run: its root element is the ExeInfoContainer.</summary>
	public class ExceuteInformation : XmlDocument
	{
		public static ExceuteInformation GenerateExceuteInformation(string title, object logon)
		{
			ExceuteInformation doc = new ExceuteInformation();
			XmlElement root = doc.CreateElement("ExeInfo");
			root.SetAttribute("title", title);
			root.SetAttribute("logon", Convert.ToString(logon));
			doc.AppendChild(root);
			return doc;
		}
	}
}

namespace Salary.Rule
{
	public class RuleData
	{
		public Guid ID;
		public DataTable Items;
		public RuleData(Guid id) { ID = id; }
	}

	public class RuleExecutor : ICommandCaller
	{
		RuleData rule;
		DateTime date;
		RuntimeInfo info;
		Context context;
		XmlElement exeInfo;

		public RuleExecutor(RuleData rule, DateTime date, RuntimeInfo info, Context context, XmlElement exeInfoContainer)
		{
			this.rule = rule;
			this.date = date;
			this.info = info;
			this.context = context;
			exeInfo = exeInfoContainer;
		}

		public string CallerDescription { get { return "计算工资"; } }
		public ICommandCallerStyle CallerStyle { get { return ICommandCallerStyle.ExeRule; } }
		public XmlElement ExeInfoContainer { get { return exeInfo; } }

		/// <summary>Sets the rule's fields, item by item, for every employee of the scope.</summary>
		public void Execute()
		{
			TimeScope ts = new TimeScope(date, context);
			ArrayList emps = new ArrayList();
			IDataReader r = context.Clone().ExecuteReader("select employeefix.emp_id from employeefix where "
				+ (info.IsNull() ? "1=1" : new TableClause().AttechFieldPrefix(info.Clause(context))) + " and " + ts.TableTimeString("employeefix", context));
			while (r.Read()) emps.Add(r.GetInt32(0));
			r.Close();
			Update update = new Update(context, new Salary.Common.Etype.EtypeData[0]);
			update.BeginUpdate();
			foreach (int id in emps)
				foreach (DataRow item in rule.Items.Rows)
				{
					string expression = (string)item["expression"];
					TableClause tc = new TableClause();
					tc.AddTable(expression);
					tc.AddTable("employeefix");
					WhereBuilder wb = new WhereBuilder();
					wb.AddAnd("emp_id=" + id);
					wb.AddAnd(tc.BuildRelationSql());
					wb.AddAnd(tc.BuildTimeSql(ts, context));
					wb.AddAnd(tc.BuildVersionSql(ts, context));
					object value = context.ExecuteScalar(tc.AttechFieldPrefix("select " + expression + " from " + tc.FromTableString() + wb.EndString()));
					Salary.DataAccess.Employee emp = new Salary.DataAccess.Employee(id);
					emp.SetEnv(this, update, ts);
					emp.BeginUpdate();
					emp[(string)item["field"]] = value;
					emp.EndUpdate();
				}
			update.EndUpdate();
		}
	}
}

namespace Salary.Rule.Common
{
	public class RuleDataAccess
	{
		/// <summary>The rule with its items in order; a rule without items does nothing.</summary>
		public static Salary.Rule.RuleData GetRuleDataByID(Guid id, Context context)
		{
			Salary.Rule.RuleData rule = new Salary.Rule.RuleData(id);
			DataSet ds = new DataSet();
			IDbCommand cmd = context.GetCommand();
			cmd.CommandText = "select field, expression from rule_item where rule_id=" + context.db.DBString(id.ToString()) + " order by seq";
			context.db.Fill(cmd, ds);
			rule.Items = ds.Tables[0];
			return rule;
		}
	}
}

namespace Salary.DataConfig.Field
{
	/// <summary>A field's definition: its name and the code table of its values.</summary>
	public class Field
	{
		public string Name;
		public int EnumID;
		public Field(string name, int enumID)
		{
			Name = name;
			EnumID = enumID;
		}
	}
}
