/*
 * Declares a public class with no fields, whose only member is an empty parameterless constructor.
 */
namespace Special.Lanlefen.ReportDataProvider
{
    public class Tiaobiao
    { 
        public Tiaobiao()
        { 
        }
    }
}
