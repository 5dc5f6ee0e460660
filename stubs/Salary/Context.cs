// Stand-in for the salary system's framework (Salary.Common.Context): the connection the host hands the plug-in.
using System.Data;
using Fetch.DatabaseAccess;

namespace Salary.Common.Context
{
	public class Context
	{
		public DB db;
		/// <summary>The reader of the last ExecuteReader; the caller closes it.</summary>
		public IDataReader Reader;
		/// <summary>Who is logged on, as the host sets it.</summary>
		public object Logon;

		public Context(DB db)
		{
			this.db = db;
		}

		public IDbConnection Connection { get { return db.Connection; } }

		public IDbCommand GetCommand()
		{
			return db.NewCommand("");
		}

		IDbCommand Command(string sql)
		{
			IDbCommand cmd = GetCommand();
			cmd.CommandText = sql;
			db.Prepare(cmd);
			return cmd;
		}

		public IDataReader ExecuteReader(string sql)
		{
			if (Reader != null && !Reader.IsClosed) Reader.Close();
			Reader = DB.Reader(Command(sql));
			return Reader;
		}

		/// <summary>The first value of the first row, in SQL Server's type; null when there is no row.</summary>
		public object ExecuteScalar(string sql)
		{
			using (IDataReader r = DB.Reader(Command(sql)))
				return r.Read() ? r.GetValue(0) : null;
		}

		public int ExecuteNonQuery(string sql)
		{
			return Command(sql).ExecuteNonQuery();
		}

		/// <summary>A second context on the same connection and transaction, with a reader of its own.</summary>
		public Context Clone()
		{
			Context c = new Context(db);
			c.Logon = Logon;
			return c;
		}

		public void BeginTrans() { db.Transaction = db.Connection.BeginTransaction(); }
		public void Commit() { db.Transaction.Commit(); db.Transaction = null; }
		public void Rollback() { db.Transaction.Rollback(); db.Transaction = null; }

		public void Close()
		{
			if (Reader != null && !Reader.IsClosed) Reader.Close();
		}
	}
}
