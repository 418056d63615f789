/*
 * Supplies an area environment that provides no replacement select entries.
 */
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using System.Collections.Generic;

namespace FileVerification.EnvironmentUtil.BaseEnv.Areas.Sj
{
    /// <summary>
    /// Each read of NormalReplaceSelectInfos builds a new empty list, so changes made to it are not
    /// kept.
    /// </summary>
    public class Env_Normal : BaseEnv
    {
        /// <summary>
        /// 规则5a(勿删)替换原值被勾选的P3(替换值)
        /// </summary>
        public override List<SelectInfo> NormalReplaceSelectInfos => new List<SelectInfo>();
    }
}
