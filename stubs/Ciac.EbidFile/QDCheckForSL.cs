// Stand-in for Ciac.EbidFile's bill-of-quantities check of the Sl region (not served): like the
// QDCheckBase stand-in it derives from, it checks nothing and passes no bill.
namespace Ciac.EbidFile.QdCheck
{
    public class QDCheckForSL : QDCheckBase
    {
    }
}
