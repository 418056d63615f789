using Common;
using RENLAVIK.Models;
using RENLAVIK.ModelsDto;
using Newtonsoft.Json;

namespace BidVerificationCore.Base
{
    /// <summary>
    /// 检查项基类：一条检查规则，由 TenderParams 中的 CheckItem 节点创建，检查所属项目（投标文件）
    /// </summary>
    public abstract class CheckItem
    {
        /// <summary>
        /// Leaves Project null and CheckItemParamsDto at its default empty instance.
        /// </summary>
        protected CheckItem()
        {
        }

        /// <summary>
        /// Both arguments are stored as given. A null CheckItemParamsDto replaces the default
        /// instance.
        /// </summary>
        protected CheckItem(CheckItemParamsDto checkItemParamsDto, ProjectBase project)
        {
            CheckItemParamsDto = checkItemParamsDto;
            Project = project;
        }

        /// <summary>
        /// 检查项参数
        /// </summary>
        public CheckItemParamsDto CheckItemParamsDto { get; set; } = new CheckItemParamsDto();

        /// <summary>
        /// 所属项目
        /// </summary>
        [JsonIgnore]
        public ProjectBase Project { get; set; }

        /// <summary>
        /// 已得出的检查结果（检查完成或由全局检查项转来）
        /// </summary>
        public ResponseInfoDto CheckResultInfo { get; set; } = new ResponseInfoDto { IsSuccess = false, Message = "检查中...", Status = CheckStatus.Checking };

        /// <summary>
        /// 是否已发起检查
        /// </summary>
        public bool Init { get; set; }

        /// <summary>
        /// 是否检查完成，完成后不再检查
        /// </summary>
        public bool IsChecked { get; set; }

        /// <summary>
        /// 检查出错时的提示，放在检查结果信息之前
        /// </summary>
        public string ErrMessage { get; set; } = string.Empty;

        /// <summary>
        /// 内网接口：不调用外部检查服务
        /// </summary>
        [JsonIgnore]
        public bool InternalIntf => ObjectConvert.ToBool(ConfigurationHelper.Configuration["RENLAVIKConsole:InternalIntf"]);

        /// <summary>
        /// 检查
        /// </summary>
        public abstract ResponseInfoDto Check();

        /// <summary>
        /// 由检查容器调用：已完成的检查项返回已有结果，否则检查并把检查项存到投标文件目录下（名为Guid）
        /// </summary>
        public virtual ResponseInfoDto CheckDetail()
        {
            // A finished item returns its stored result and Check does not run again. This method
            // sets neither IsChecked nor CheckResultInfo itself.
            if (IsChecked)
            {
                return CheckResultInfo;
            }
            var resp = Check();
            // Saving is skipped when there is no project, no path, or the folder does not exist.
            // Project and InternalIntf are left out of the JSON.
            if (Project != null && !string.IsNullOrEmpty(Project.TenderSavePath) && Directory.Exists(Project.TenderSavePath))
            {
                // The path is plain concatenation, so TenderSavePath must end with a separator.
                // For example "D:\t\" plus Guid "g1" gives D:\t\g1. The item is saved after Check,
                // so the file holds the state Check left.
                Utils.SaveToFile(Project.TenderSavePath + CheckItemParamsDto.Guid, JsonConvert.SerializeObject(this));
            }
            return resp;
        }

        /// <summary>
        /// 生成检查结果
        /// </summary>
        public virtual ResponseInfoDto GetResponseInfo(string sErrMsg = "", string sResMsg = "", bool isQualified = true, List<CheckDetailDto> checkDetails = null,
            CheckStatus status = CheckStatus.Success, string accordance = "", List<UrlCallBackInfoDto> resDatas = null, string data = "")
        {
            // Reads CheckItemParamsDto with ?., so it works without parameters. Null lists become
            // empty, and Message is never null because concatenating a null string gives "".
            return new ResponseInfoDto
            {
                ID = CheckItemParamsDto?.Guid ?? string.Empty,
                CheckItemName = CheckItemParamsDto?.CheckItemName ?? string.Empty,
                Message = (sErrMsg ?? "") + sResMsg,
                IsSuccess = isQualified,
                CheckDetails = checkDetails ?? new List<CheckDetailDto>(),
                Status = status,
                Accordance = accordance,
                UrlCallBackInfos = resDatas ?? new List<UrlCallBackInfoDto>(),
                Data = data,
            };
        }

        /// <summary>
        /// 不通过时在信息前加上错误提示，并写入依据；appendAccordance 为 true 时依据后附上 accordance
        /// </summary>
        public virtual void SetResponseDetails(ResponseInfoDto resp, string accordance = "", bool appendAccordance = true)
        {
            // Unlike GetResponseInfo, the code below needs a non-null CheckItemParamsDto.
            if (resp == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(resp.CheckItemName))
            {
                resp.CheckItemName = CheckItemParamsDto.CheckItemName;
            }
            // Only failed results are changed. ErrorText is put in front of the message, e.g. "E:"
            // + "p3" gives "E:p3".
            if (!resp.IsSuccess)
            {
                if (!string.IsNullOrEmpty(CheckItemParamsDto.ErrorText))
                {
                    resp.Message = CheckItemParamsDto.ErrorText + resp.Message;
                }
                // With no configured Accordance, resp.Accordance stays as it was and the
                // accordance argument is dropped.
                if (!string.IsNullOrEmpty(CheckItemParamsDto.Accordance))
                {
                    resp.Accordance = CheckItemParamsDto.Accordance + (appendAccordance ? accordance : "");
                }
            }
        }

        /// <summary>
        /// 章节（书签标题）所占的页码；多个章节以逗号或|分隔。bookmark 为空时取投标文件的书签
        /// </summary>
        public virtual List<int> GetPageNumbersForCategory(string categoryRange, BookmarkInfoDto bookmark = null)
        {
            var result = new List<int>();
            // An explicit bookmark wins, then the tender bookmark. With neither, the result is
            // empty.
            bookmark ??= Project?.TenderMainTextBookmark;
            if (bookmark == null || string.IsNullOrEmpty(categoryRange))
            {
                return result;
            }
            var flat = new List<BookmarkInfoDto>();
            // The root itself is not searched, only its descendants, parent before children.
            Flatten(bookmark, flat);
            // ASCII and full-width commas and | all separate names. Empty pieces are dropped.
            foreach (var category in categoryRange.Split(new[] { ',', '，', '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // The first title containing the name wins, an ordinal case-sensitive substring
                // match. A category that is not found or has no page adds nothing.
                var index = flat.FindIndex(c => c.Title.Trim().Contains(category.Trim()));
                if (index < 0 || flat[index].PageNumber <= 0)
                {
                    continue;
                }
                var start = flat[index].PageNumber;
                // The range ends one page before the next later bookmark on a higher page, and
                // bookmarks on the same page are passed over. Start 5 and next 9 give pages 5–8.
                // With no later page only page 5 is added.
                var next = flat.Skip(index + 1).FirstOrDefault(c => c.PageNumber > start);
                var end = next == null ? start : next.PageNumber - 1;
                for (var page = start; page <= end; page++)
                {
                    // Overlapping categories add each page once, in order of first appearance.
                    if (!result.Contains(page))
                    {
                        result.Add(page);
                    }
                }
            }
            return result;
        }

        private static void Flatten(BookmarkInfoDto bookmark, List<BookmarkInfoDto> flat)
        {
            // Pre-order, recursion as deep as the tree. Children must not be null.
            foreach (var child in bookmark.Children)
            {
                flat.Add(child);
                Flatten(child, flat);
            }
        }

        /// <summary>
        /// 记录接口调用日志
        /// </summary>
        protected void InsertSystemLog(string stackTrace, string postUrl, string bz, string logtype)
        {
            // Writes one row immediately, stamped with local time.
            AutoTransfer.Data.SqlServer.OceanBaseDbHelper.GetSqlSugarClient(true, true)
                .Insertable(new TabZbbKpbqbSystemLog
                {
                    StackTrace = stackTrace,
                    PostUrl = postUrl,
                    Timeflag = DateTime.Now,
                    Logtype = logtype,
                    Bz = bz
                }).ExecuteCommand();
        }
    }
}
