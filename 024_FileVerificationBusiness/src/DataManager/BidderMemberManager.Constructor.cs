/*
 * Gives the partial BidderMemberManager class a public parameterless constructor with an empty
 * body.
 */
using FileVerification.Common;
using FileVerification.Model;
using Newtonsoft.Json;

namespace FileVerification.Business.DataManager
{
    public partial class BidderMemberManager
    {
        public BidderMemberManager()
        {

        }
    }
}
