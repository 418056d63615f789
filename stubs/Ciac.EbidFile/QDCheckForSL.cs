// Stand-in for Ciac.EbidFile's bill-of-quantities value checks (not served): no check library is
// here, so every bill is refused with a message saying so.
using System.IO;

namespace Ciac.EbidFile.QdCheck
{
    public class QDCheckBase
    {
        /// <summary>Stand-in: refuses the bill and says why.</summary>
        public virtual bool ECSValueValidation(Stream stream, PackageInfo package, bool isCheckValue, ref string errMsg)
        {
            errMsg = "清单校验组件不可用";
            return false;
        }
    }

    /// <summary>Check of the Sl region's bills (refuses, as its base does).</summary>
    public class QDCheckForSL : QDCheckBase
    {
    }
}
