using System.Collections.Generic;

namespace FileVerification.Model
{
    /// <summary>
    /// Plain settings bag with no validation, so every member may be null, including
    /// ProjectInfoIds, and readers must check before use.
    /// </summary>
    public class ProjectInfoTabParam
    {

        /// <summary>
        /// 页面来源
        /// </summary>
        public string PageSource { get; set; }

        /// <summary>
        /// 页签ID
        /// </summary>
        public string TabId { get; set; }


        /// <summary>
        /// 页签Name
        /// </summary>
        public string TabName { get; set; }

        /// <summary>
        /// 临时对象ID(接收成功后删除，内存缓存)
        /// </summary>
        public string TempId { get; set; }

        /// <summary>
        /// 显示页面
        /// </summary>
        public bool IsShowPage { get; set; }

        /// <summary>
        /// 选中标签名称
        /// </summary>
        public string MarkName { get; set; }

        /// <summary>
        /// 项目信息Id列表
        /// </summary>
        public List<string> ProjectInfoIds { get; set; }

        /// <summary>
        /// 默认的GroupName，为了结构文件查看加载用
        /// </summary>
        public string DefalultGroupName { get; set; }
    }
}
