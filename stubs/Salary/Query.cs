// Stand-in for the salary system's framework (Salary.Query): query objects, their results, and a plain query engine
// for queries read from XML (a table name, its items as coded fields with titles, and a condition).
using System.Collections;
using System.Data;
using System.Xml;
using Salary.Common.Context;
using Salary.Common.DataSqlHelper;
using Salary.Common.Time;
using Salary.DataAccess;

namespace Salary.Common.Expression
{
	public class Expression
	{
		public string Text;
		public Expression(string text) { Text = text; }
	}
}

namespace Salary.Query
{
	public class QueryItem
	{
		public Salary.Common.Expression.Expression Expression;
		public string Title;
		public string Desc;
	}

	public class QueryResult
	{
		public string QueryName;
		public QueryItem[] Items;
		public DataTable DataMatrix;

		public QueryResult(string name, QueryItem[] items, DataTable data)
		{
			QueryName = name;
			Items = items;
			DataMatrix = data;
		}
	}

	public class QueryResultCollection
	{
		ArrayList results = new ArrayList();
		public void AddItem(QueryResult result) { results.Add(result); }
		public int Count { get { return results.Count; } }
		public QueryResult this[int index] { get { return (QueryResult)results[index]; } }
	}

	/// <summary>A query the host runs and shows: Execute returns its result tables.</summary>
	public interface IQueryObject
	{
		QueryResultCollection Execute(Context context, int from, int count);
		string[] PurviewLack { get; }
		RuntimeInfo _RuntimeInfo { get; }
	}

	public class Query
	{
		public string TableName = "";
		public string Condition = "";
		public QueryItem[] Items = new QueryItem[0];
	}

	/// <summary>One run of a query: its SQL over the system tables.</summary>
	public class QueryExecutorInstance
	{
		Query query;
		RuntimeInfo info;

		internal QueryExecutorInstance(Query query, RuntimeInfo info)
		{
			this.query = query;
			this.info = info;
		}

		public string GetSql(Context context)
		{
			string fields = "";
			foreach (QueryItem item in query.Items)
				fields += (fields == "" ? "" : ",") + item.Expression.Text;
			TableClause tc = new TableClause();
			tc.AddTable(fields);
			TimeScope ts = info != null && info.Time != null ? info.Time : new TimeScope(context);
			WhereBuilder wb = new WhereBuilder();
			wb.AddAnd(query.Condition);
			if (info != null) wb.AddAnd(info.Clause(context));
			wb.AddAnd(tc.BuildRelationSql());
			wb.AddAnd(tc.BuildTimeSql(ts, context));
			wb.AddAnd(tc.BuildVersionSql(ts, context));
			return tc.AttechFieldPrefix("select " + fields + " from " + tc.FromTableString() + wb.EndString() + " order by emp_id");
		}
	}

	public class QueryExecutor
	{
		Query query;
		public QueryExecutorInstance[] ExecuteInstances;

		public QueryExecutor(Query query, Context context, RuntimeInfo info, TimeScope.TimeUnit unit)
		{
			this.query = query;
			ExecuteInstances = new[] { new QueryExecutorInstance(query, info) };
		}

		public QueryResultCollection Execute(Context context)
		{
			DataSet ds = new DataSet();
			IDbCommand cmd = context.GetCommand();
			cmd.CommandText = ExecuteInstances[0].GetSql(context);
			context.db.Fill(cmd, ds, query.TableName);
			QueryResultCollection rc = new QueryResultCollection();
			rc.AddItem(new QueryResult(query.TableName, query.Items, ds.Tables[0]));
			return rc;
		}
	}
}

namespace Salary.Query.DataAccess
{
	public class XmlQueryDataAccess
	{
		/// <summary>Reads a query from &lt;Query TableName="" Condition=""&gt;&lt;Item Title="" Field=""/&gt;...&lt;/Query&gt;.</summary>
		public static void GetQuery(Query q, XmlNode node, Context context)
		{
			q.TableName = node.Attributes["TableName"].Value;
			q.Condition = node.Attributes["Condition"] == null ? "" : node.Attributes["Condition"].Value;
			ArrayList items = new ArrayList();
			foreach (XmlNode n in node.SelectNodes("Item"))
			{
				QueryItem item = new QueryItem();
				item.Title = item.Desc = n.Attributes["Title"].Value;
				item.Expression = new Salary.Common.Expression.Expression(n.Attributes["Field"].Value);
				items.Add(item);
			}
			q.Items = (QueryItem[])items.ToArray(typeof(QueryItem));
		}
	}
}
