/*
 * Adds one static lock object to the partial Sl data generation service class.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System.Xml.XPath;

namespace FileVerification.DataService.Areas.Sl
{
  /// <summary>
  /// Sl专用生成数据接口
  /// </summary>
  public partial class DataGenerateService_Sl : IDataGenerateService
  {
    /// <summary>
    /// Static, so every instance of this service shares one lock object.
    /// </summary>
    static object _lockobject = new object();
  }
}
