// Stand-in for the salary system's framework (Salary.Common.Etype): employee types (人员类型).
using System.Collections;

namespace Salary.Common.Etype
{
	public class EtypeData
	{
		public int ID;
		public EtypeData(int id) { ID = id; }
	}

	public class EtypeCollection
	{
		ArrayList etypes = new ArrayList();
		public void Add(EtypeData etype) { etypes.Add(etype); }
	}

	/// <summary>A selection of employee types written as "*1", "*2", "*1,2".</summary>
	public class EtypeSelection
	{
		string selection;
		public EtypeSelection(string selection) { this.selection = selection; }

		public EtypeData[] AllEtypes
		{
			get
			{
				ArrayList list = new ArrayList();
				foreach (string id in selection.TrimStart('*').Split(','))
					list.Add(new EtypeData(int.Parse(id)));
				return (EtypeData[])list.ToArray(typeof(EtypeData));
			}
		}
	}
}
