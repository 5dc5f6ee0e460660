// Stand-in for the salary system's framework: its exception and the command-caller contract of the host.
using System.Xml;

namespace Salary.SystemFramework
{
	/// <summary>The error a rule raises for the user; its Message is shown as it is.</summary>
	public class ApplicationException : System.ApplicationException
	{
		public ApplicationException(string message) : base(message) { }
	}
}

namespace Salary.DataAccess
{
	public enum ICommandCallerStyle { CaseSensitive }

	/// <summary>What the host calls a command on: Action and its base ActionEntry.</summary>
	public interface ICommandCaller
	{
		bool Execute(Salary.Common.Context.Context context);
		XmlElement ExeInfoContainer { get; set; }
		string CallerDescription { get; }
		ICommandCallerStyle CallerStyle { get; }
		int CallerID { get; }
	}
}
