namespace FileVerification.WPF.ViewModel.TorreTec
{
    /// <summary>
    /// Files in the project folder that mark an imported contract revision: the converted contract
    /// document and its project-info XML, the same pair TorreTecManager.LoadHtProjectInfos reads.
    /// </summary>
    public static class GtFileInfo
    {
        public static string HtFileName => global::FileVerification.Common.Entities.Constants.BidderModuleWordFileName;
        public static string HtProjInfo => global::FileVerification.Common.Entities.Constants.FbBidProjInfoXmlName;
    }
}
