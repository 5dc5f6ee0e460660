// Stand-in for the salary system's framework (Salary.Common.Enum): code tables, rows of enum_item
// (enum id, key, name; a proxy enum's rows also carry the proxy key that selects them).
using System.Data;
using Salary.Common.Context;

namespace Salary.Common.Enum
{
	public class Enum
	{
		protected int id;
		protected Context.Context context;
		protected string proxyKey = "";

		internal Enum(int id, Context.Context context)
		{
			this.id = id;
			this.context = context;
		}

		string Lookup(string want, string by, string value)
		{
			object o = context.ExecuteScalar(string.Format("select {0} from enum_item where enum_id={1} and proxy_key={2} and {3}={4}",
				want, id, context.db.DBString(proxyKey), by, context.db.DBString(value)));
			return o == null ? "" : (string)o;
		}

		/// <summary>The name of the key; "" when there is none.</summary>
		public string GetByKey(string key) { return Lookup("name", "key", key); }

		/// <summary>The key of the name; "" when there is none.</summary>
		public string GetByName(string name) { return Lookup("key", "name", name); }
	}

	/// <summary>An enum whose items depend on a proxy key (as 离退休时待遇 on 身份).</summary>
	public class ProxyEnum : Enum
	{
		internal ProxyEnum(int id, Context.Context context) : base(id, context) { }

		public void SetProxyKey(string key, Context.Context context)
		{
			proxyKey = key;
		}
	}

	public class EnumDataAccess
	{
		public static Enum GetEnumByID(int id, Context.Context context)
		{
			object proxied = context.ExecuteScalar("select 1 from enum_item where enum_id=" + id + " and proxy_key<>'' limit 1");
			return proxied == null ? new Enum(id, context) : new ProxyEnum(id, context);
		}
	}
}
