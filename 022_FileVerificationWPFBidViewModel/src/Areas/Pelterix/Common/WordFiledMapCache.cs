using System.Linq;
using FileVerification.Business.DataManager;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Pelterix
{
    /// <summary>
    /// Looks up the Word field name of a project parameter of the open bid file by the parameter's name.
    /// </summary>
    public static class WordFiledMapCache
    {
        /// <summary>Returns null when no bid file is open or it holds no parameter of that name.</summary>
        public static string GetWordFiledNameByPathName(string pathName)
        {
            return ProjectFileManager.CurrentBidderFileInfo?.ProjectInfoList?.FirstOrDefault(x => x.Name == pathName)?.WordFieldName;
        }
    }
}
