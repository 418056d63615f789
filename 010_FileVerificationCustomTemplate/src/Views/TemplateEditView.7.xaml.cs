using FileVerification.Common;
using FileVerification.Constants;
using FileVerification.CustomTemplate.IView;
using FileVerification.CustomTemplate.ProjectStrategyBase;
using FileVerification.CustomTemplate.WordTemplateLib;
using FileVerification.IDataService;
using FileVerification.Model;
using FileVerification.WPFBase.CustomControls;
using FileVerification.WPFBase.Enum;
using FileVerification.WPFBase.Helper;
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;
using TXTextControl;

namespace FileVerification.CustomTemplate.Views
{
    /// <summary>
    /// 模板编辑界面
    /// </summary>
    public partial class TemplateEditView : WindowBase, ITemplateEditView
    {
    }
}
