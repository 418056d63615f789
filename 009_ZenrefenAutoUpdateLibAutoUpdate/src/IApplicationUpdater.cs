using System.Security.Policy;
using System.Windows.Forms;

namespace Zenrefen.AutoUpdateLib.AutoUpdate
{
    /// <summary>
    /// 自动升级接口
    /// </summary>
    public interface IApplicationUpdater
    {
        /// <summary>
        /// 自动更新
        /// </summary>
        void Update(params string[] args);
    }

}
