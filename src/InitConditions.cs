/*
 * Holds eleven process-wide Hashtable settings as static fields, none initialized here, so each
 * stays null until assigned, and every reader sees whatever was last stored.
 */
using System.Collections;
using System.Xml.Serialization;

namespace Special.Lanlefen
{
    class InitConditions
    {
        /// <summary>
        /// Hashtable keys and values are untyped objects, so readers must cast results, and a
        /// lookup of a missing key returns null rather than throwing.
        /// </summary>
        internal static Hashtable GenerateTableAfterValidation;
        internal static Hashtable CheckDifferenceIssued;
        internal static Hashtable CheckDifferenceConfirmed;
        internal static Hashtable CompareLastMonthItems;
        internal static Hashtable CompareCurrentMonthItems;
        internal static Hashtable TaxLimitStartAmount;
        internal static Hashtable CumulativeTax;
        internal static Hashtable ControlBankAccountLength;
        internal static Hashtable AllowClosedAccountData;
        internal static Hashtable ControlIdTypeMatch;
        internal static Hashtable CannotCorrectDeclaration;
    }
}
