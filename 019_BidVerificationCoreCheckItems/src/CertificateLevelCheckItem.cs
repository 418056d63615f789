using BidVerificationCore.Base;
using Common;
using RENLAVIK.ModelsDto;

namespace BidVerificationCore.CheckItems
{
    /// <summary>
    /// 施工企业资质等级要求
    /// </summary>
    public class CertificateLevelCheckItem : TenderXmlPDFCheckItem
    {
        /// <summary>
        /// 施工企业资质等级要求
        /// </summary>
        /// <param name="CheckItemParamsDto"></param>
        /// <param name="project"></param>
        public CertificateLevelCheckItem(CheckItemParamsDto CheckItemParamsDto, ProjectBase project) : base(CheckItemParamsDto, project) { }
        public override ResponseInfoDto TenderXmlCheck()
        {
            var pageNums = GetPageNumbersForCategory(CheckItemParamsDto.CategoryRange);
            var certificateLevel = Project.GetBidDataByColumn(CheckItemParamsDto.CheckContent);
            // The required level is mapped through the dictionary; a level not in the dictionary
            // is reported as abnormal instead of being compared.
            if (Constant.DictCertificateLevel.ContainsKey(certificateLevel))
            {
                certificateLevel = Constant.DictCertificateLevel[certificateLevel];
            }
            else
            {
                return GetResponseInfo("", "异常", false);
            }
            var cel = Project.GetTenderDataByColumn(CheckItemParamsDto.Ext1);
            // Order in CCertificateLevel decides: the check fails when the bidder's level comes
            // later in the list than the required one, or is not in the list at all.
            if (Constant.CCertificateLevel.IndexOf(cel) < 0 || Constant.CCertificateLevel.IndexOf(certificateLevel) < Constant.CCertificateLevel.IndexOf(cel))
            {
                var responseInfo = Project.TenderMainTextPdfOperate?.HighlightText(CheckItemParamsDto.Pattern, certificateLevel, pageNums);
                // Without a tender PDF reader the check is reported as abnormal.
                if (responseInfo == null)
                {
                    return GetResponseInfo("", "异常", false);
                }
                responseInfo.Accordance = certificateLevel;
                return responseInfo;
            }
            return GetResponseInfo("", "通过", true);
        }
    }
}
