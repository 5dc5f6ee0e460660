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
	/// <summary>How a caller shows in the host's command lists; each plug-in class names its own.</summary>
	public enum ICommandCallerStyle { CaseSensitive, Independent, None, Normal, OFFICE, MULTILINE, Others, ExeRule, Trivial, Rule, OneEmp }

	/// <summary>What the host lists and calls commands on: the rules, the converters and Action's base ActionEntry.</summary>
	public interface ICommandCaller
	{
		string CallerDescription { get; }
		ICommandCallerStyle CallerStyle { get; }
		XmlElement ExeInfoContainer { get; }
	}
}
