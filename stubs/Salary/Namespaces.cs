// Stand-in for the salary system's framework: namespaces that the plug-in's files name in their usings
// and take nothing from; each needs one type to exist in this assembly.
namespace QuerySchema { internal class NamespaceMarker { } }
namespace Salary.Common.ExceptionProcess { internal class NamespaceMarker { } }
namespace Salary.DataModi { internal class NamespaceMarker { } }
namespace Salary.DataModi.Background.Action { internal class NamespaceMarker { } }
namespace Salary.DataModi.Background.Checker.Premiss { internal class NamespaceMarker { } }
namespace Salary.DataModi.Background.Enum { internal class NamespaceMarker { } }
namespace Salary.DataModi.Background.Enum.Tip { internal class NamespaceMarker { } }
namespace Salary.Query { internal class NamespaceMarker { } }
namespace Salary.Rule { internal class NamespaceMarker { } }
namespace Salary.Rule.Parameter.RuleXmlSchema { internal class NamespaceMarker { } }
