/*
 * Turns one XML container element into a verification result. The element is copied into a
 * VerificationItemDto. Each attached check item is then run in list order, and every non-null
 * response is added as a child. Finally, the children's tender texts are joined into the item's
 * TenderContent. The project leader list must be passed into Check, because ProjectLeaderCheckItem
 * instances get it just before they run.
 */
using Common;
using RENLAVIK.ModelsDto;
using System.Xml.Linq;

namespace BidVerificationCore.Base
{
    public class CheckContainer
    {
        /// <summary>
        /// The element this container was built from. Each Check call reads it again to seed a
        /// fresh result DTO.
        /// </summary>
        private XElement _elContainer;

        /// <summary>
        /// When true, GetTenderContent numbers the tender text lines "1.", "2.", and so on.
        /// </summary>
        private bool _mainProject;

        public IList<CheckContainer> containers { get; set; } = new List<CheckContainer>();

        public IList<CheckItem> checkItems { get; set; } = new List<CheckItem>();

        public CheckContainer(XElement elContainer, bool isMainProject)
        {
            _elContainer = elContainer;

            _mainProject = isMainProject;
        }

        public virtual VerificationItemDto Check(List<(string, string, string?)> projectLeaders)
        {
            var verificationItemDto = GetVerificationItem(_elContainer);
            if (this.checkItems.Count > 0)
            {
                foreach (var item in this.checkItems)
                {
                    ResponseInfoDto resp = null;
                    if (item is CheckItems.ProjectLeaderCheckItem projectLeaderCheckItem)
                    {
                        // Assigned right before CheckDetail, so the item sees the leader list of
                        // this particular Check call.
                        projectLeaderCheckItem.ProjectLeaders = projectLeaders;
                    }

                    resp = item.CheckDetail();
                    if (resp != null)
                    {
                        // Tags the child response with the item's Guid, so each response can be
                        // matched back to its item parameters.
                        resp.ID = item.CheckItemParamsDto.Guid;
                        verificationItemDto.ResponseInfoChilds.Add(resp);
                    }
                }

            }


            verificationItemDto.TenderContent = GetTenderContent(verificationItemDto);
            return verificationItemDto;
        }

        private VerificationItemDto GetVerificationItem(XElement elContainer)
        {
            var verificationItemDto = Common.DataToModel.CopyModel<VerificationItemDto>(elContainer); ;
            // If the RENLAVIKConsole:Tools setting converts to true, the waiting-review flag is
            // forced to false; otherwise the value copied from XML is kept.
            verificationItemDto.IsWaitingReview = ObjectConvert.ToBool(Common.ConfigurationHelper.Configuration["RENLAVIKConsole:Tools"]) ? false : verificationItemDto.IsWaitingReview;
            return verificationItemDto;
        }

        protected virtual string GetTenderContent(VerificationItemDto verificationItemDto)
        {
            var index = 1;
            // index only advances for children with non-empty text, so the numbering has no gaps.
            // For example, texts "a", "", " b " give "1.a\r\n2.b" for a main project and "a\r\nb"
            // otherwise.
            return string.Join("\r\n", verificationItemDto.ResponseInfoChilds.Where(c => !string.IsNullOrEmpty(c.TenderContent)).Select(c => ((this._mainProject ? $"{index++}." : "") + c.TenderContent.Trim())).ToList());
        }
    }
}
