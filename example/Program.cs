// The example host: opens the stand-in database, builds the Context and calls one plug-in entry the way the salary system does.
using System;
using System.IO;
using System.Xml;
using Fetch.DatabaseAccess;
using Salary.Common.Context;
using Special.Lanlefen;

namespace Example
{
	public static class Host
	{
		const string Usage = @"usage: dotnet run --project example -- <db file> <entry> <args...>
entries:
  distsubsidy <salary> <地区类别>      PublicDefine.ComputeDistSubsidy
  pxbh <emp_id> <n>                   PXBH.SetRYPX: give the employee sort number n in its section
  caculate <rule> <emp_id>            <rule>.Caculate: XZRule, NewXZRule
  compare <rule> <emp_id>             <rule>.Compare: NewXZRule";

		/// <summary>Opens the database file, creating it from schema.sql and sample.sql when it does not exist.</summary>
		public static Context Open(string file)
		{
			bool fresh = !File.Exists(file);
			DB db = new DB("sql", "Data source=" + file);
			if (fresh)
				foreach (string script in new[] { "schema.sql", "sample.sql" })
					db.NewCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, script))).ExecuteNonQuery();
			return new Context(db);
		}

		public static int Main(string[] args)
		{
			if (args.Length == 0) { Console.WriteLine(Usage); return 1; }
			Context context = Open(args[0]);
			if (args.Length == 1) { Console.WriteLine(Usage); return 0; }
			XmlElement container = new XmlDocument().CreateElement("ExeInfo");
			container.OwnerDocument.AppendChild(container);
			try
			{
				switch (args[1])
				{
					case "caculate":
						Func<int, Context, XmlElement, bool> caculate = args[2] switch
						{
							"XZRule" => XZRule.Caculate,
							"NewXZRule" => NewXZRule.Caculate,
							_ => null
						};
						Console.WriteLine(caculate(int.Parse(args[3]), context, container));
						Console.WriteLine(container.OuterXml);
						break;
					case "compare":
						Console.WriteLine("[" + NewXZRule.Compare(int.Parse(args[3]), context, container) + "]");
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
				for (Exception x = e; x != null; x = x.InnerException)
					Console.WriteLine(x.GetType().Name + ": " + x.Message);
				return 2;
			}
		}
	}
}
