using System.Collections;
using FP_UAP.Common;
using FP_UAP.DataModi;
using FP_UAP.Rule;
using Compare=FP_UAP.Compare;
using QuerySchema;
using FP_UAP.DataModi.Attri;
using FP_UAP.APIContainer;
using FP_UAP.DataAccess;
using System.Xml.Serialization;
using Fetch.BusinessLogic;

namespace Special.Lanlefen
{
    class InitConditions
    {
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
