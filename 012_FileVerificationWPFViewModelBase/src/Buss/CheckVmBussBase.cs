/*
 * Provides the shared business logic behind the file-check screens, using the window manager and
 * message-box service that the constructor stores. Its virtual hooks do nothing by default, and
 * derived screens override them. The custom-template check first makes sure the unpacked template
 * and its filter file are in place. It then generates the Word file and collects the check rows,
 * marking the result as failed if any row reports an error. GenEbidFileErrorInfo turns a
 * multi-line error message into one error row per field or table code it can recognise.
 */
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace FileVerification.WPF.ViewModelBase.Buss
{
  public abstract class CheckVmBussBase
  {
    private readonly IWindowManager windowManager;

    public IWindowManager WindowManager
    {
      get { return windowManager; }
    }

    private readonly IMessageBoxService messageBoxService;

    public IMessageBoxService MessageBoxService
    {
      get => messageBoxService;
    }

    public CheckVmBussBase(IWindowManager windowManager, IMessageBoxService messageBoxService)
    {
      this.windowManager = windowManager;
      this.messageBoxService = messageBoxService;
    }

    /// <summary>
    /// 推送文件检查
    /// </summary>
    /// <param name="CurrentProjectInfo"></param>
    /// <returns></returns>
    public virtual ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass,bool isCheckBuildFile=true)
    {
      // Default hook: it reports a pass with an empty list, and derived screens supply the real
      // check.
      isPass = true;
      return new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
    }

    /// <summary>
    /// 推送文件检查
    /// </summary>
    /// <param name="CurrentProjectInfo"></param>
    /// <returns></returns>
    public virtual ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoListWithCustEditTemplate(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true,List<string> existFieldCodes=null)
    {
      // The attribute value is appended to the template name to form the cache folder name; for
      // example, template "T1" with attribute "A" gives BaseDirectory + CacheFgDir + "T1A/".
      string calcTempAttributeValue = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, Config.System_Default_CalcTempAttributeName);

      string calcTempDirectoryPath = AppDomain.CurrentDomain.BaseDirectory + Config.CacheFgDir + CurrentProjectInfo.TemplateFileName + calcTempAttributeValue + "/";
      string fileDirPath = AppDomain.CurrentDomain.BaseDirectory + Config.projectsDir + CurrentProjectInfo.ProjectID;

      // Unzips only when the cache folder is missing; the folder the template is unzipped to is
      // then used.
      if (!Directory.Exists(calcTempDirectoryPath))
      {
        // The trailing slash is added because later paths are built by appending file names
        // straight onto this folder.
        calcTempDirectoryPath = ProjectFileManager.Instance.UnZipZbTemplateFile(CurrentProjectInfo, calcTempAttributeValue) + "/";

        // Copies the filter file into the project folder, overwriting any copy there.
        if (Directory.Exists(calcTempDirectoryPath))
        {
          string tgFile = calcTempDirectoryPath + Config.filterFile;
          // The project folder may not exist yet for a new project, and File.Copy needs its target
          // folder to exist; if the folder already exists, this call does nothing.
          Directory.CreateDirectory(fileDirPath);
          File.Copy(tgFile, fileDirPath + "/" + Config.filterFile, true);
        }
      }

      // GetGenerateFile fills this through ref, and on failure its text is added to the warning
      // shown below.
      string genPath = "";

      bool isNeedUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;
      //进行调用GetGenerateFile，而不是使用GetGenerateBuildFile方法，是因为前者会把当前模板文档的信息记录进去，然后再把模板拉下来之后才能进行代码替换
      var isSuccess = CheckAndVerifyFileManager.GetGenerateFile(ref genPath, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, fileDirPath + "/" + Config.filterFile,
        CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList,
        null, null, calcTempDirectoryPath);

      if (!isSuccess)
      {
        MessageBoxService.Warning("txt转换生成Word文档有误，诊断" + genPath);
        isPass = false;
        // Returns null rather than an empty list, so callers must check isPass before using the
        // result.
        return null;
      }

      // Runs after the Word file has been generated and before the check rows are read from it.
      CurrentProjectInfo.GetHideOrDiabledTableIds();

      var list = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList,existFieldCodes);

      ThreadSafeObservableCollection<CheckAndVerifyFileInfo> resultObslist = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
      isPass = true;
      // The result fails if any row carries the error text "出现错误", the same text
      // GenEbidFileErrorInfo writes; an empty list passes.
      isPass = isPass & list.All(x => x.CheckResult != "出现错误");
      resultObslist.AddRange(list);

      return resultObslist;
    }


    /// <summary>
    /// 开启升级模板替换
    /// </summary>
    /// <param name="isShowMsg"></param>
    /// <param name="genInfo"></param>
    public virtual void GenerateFileBegin(bool isShowMsg, ref string genInfo)
    {

    }

    /// <summary>
    /// 压缩生成文件
    /// </summary>
    /// <param name="prjFile"></param>
    /// <param name="directoryFilePath"></param>
    /// <param name="generateZip"></param>
    public virtual void ZipGenerateFile(BidderFileInfo prjFile, string directoryFilePath, string generateZip)
    {
      // Zips the whole folder into generateZip; the base version does not use prjFile.
      ZipHelper.ZipFiles(directoryFilePath, generateZip, false, true);
    }

    /// <summary>
    /// 生成错误信息
    /// </summary>
    /// <param name="CurrentProjectInfo"></param>
    /// <param name="obsList"></param>
    /// <param name="checkErrorMsg"></param>
    protected void GenEbidFileErrorInfo(BidderFileInfo CurrentProjectInfo,
        ThreadSafeObservableCollection<CheckAndVerifyFileInfo> obsList, string checkErrorMsg, params string[] codePrefixs)
    {
      List<KeyValuePair<string, string>> tempErrorInfos = new List<KeyValuePair<string, string>>();
      // The split is on each character of the newline, so "\r\n" leaves empty pieces, which the
      // next check skips.
      foreach (var item in checkErrorMsg.Split(Environment.NewLine.ToCharArray()))
      {
        if (string.IsNullOrEmpty(item))
          continue;

        List<string> tempFieldCodes = new List<string>();
        List<Match> matches = new List<Match>();
        foreach (var prefix in codePrefixs)
        {
          // The prefix is placed into the pattern without escaping, followed by "_" and 11 to 100
          // letters, digits or underscores; for example, prefix "WT" matches "WT_ABCDEFGHIJK" but
          // not "WT_ABC".
          Regex re = new Regex(@"(" + prefix + @"_[a-zA-Z\d_]{11,100})");
          matches.AddRange(re.Matches(item).OfType<Match>().ToList());
        }
        if (matches.Count > 0)
        {
          tempFieldCodes.AddRange(matches.Select(x => x.Value).Distinct());
        }
        string remark = "";
        // For each code in turn, a matching project field name wins first, and otherwise the first
        // table whose code equals the field code or starts it; the first code that resolves
        // decides the line.
        for (int i = 0; i < tempFieldCodes.Count; i++)
        {
          //先查表格内代码
          if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == tempFieldCodes[i]))
          {
            remark = tempFieldCodes[i];
            break;
          }
          var projectTableInfo = CurrentProjectInfo.ProjectTableList.FirstOrDefault(x => !string.IsNullOrEmpty(x.Code)
          && (x.Code == tempFieldCodes[i] || tempFieldCodes[i].StartsWith(x.Code)));
          if (projectTableInfo != null)
          {
            remark = projectTableInfo.Code;
            break;
          }
        }
        // A line with no recognised code takes the previous line's code, so continuation lines
        // group with their error; a leading line with no code keeps "".
        if (string.IsNullOrEmpty(remark) && tempErrorInfos.Count > 0)
          remark = tempErrorInfos[tempErrorInfos.Count - 1].Value;
        tempErrorInfos.Add(new KeyValuePair<string, string>(item, remark));

      }

      // Each group becomes one error row, built only from the first line of that group.
      var resutrAnswers = tempErrorInfos.GroupBy(x => x.Value);
      foreach (var item in resutrAnswers)
      {
        var info = item.Select(x => x.Key).FirstOrDefault();

        var sysKeyWords = new List<KeyValueItem>()
        {
          new KeyValueItem(){Key = "很抱歉。文档校验出现错误异常：具体如下：", Value = ""},
          new KeyValueItem(){Key = "[异常信息：(", Value = "["},
          new KeyValueItem(){Key = "[异常信息：", Value = "["},
          new KeyValueItem(){Key = ")异常定位：", Value = ","},
          new KeyValueItem(){Key = "异常定位：", Value = ","},
          new KeyValueItem(){Key = "\r", Value = ""},
          new KeyValueItem(){Key = "\n", Value = ""}
        };
        // The order matters here: "[异常信息：(" and ")异常定位：" must be replaced before their shorter
        // forms, or a stray bracket would remain.
        foreach (var sysKeyWord in sysKeyWords)
        {
          info = info.Replace(sysKeyWord.Key, sysKeyWord.Value);
        }
        string[] removeWords = new string[]
        {
          "暂无-按请输入数字ID",
          "未能找到关于域",
          "业务域[域WordFieldName",
          "域WordFieldName",
          "[请检查错误项后，修改成功后再点击\"验证检查\"验证错误信息。]",
          "不存在已定义的域结果集，请检查该域是否前台需要定义的[验证文件格式]"
        };
        foreach (var removeWord in removeWords)
        {
          // Only the first listed word found after position 0 cuts the text; what remains is the
          // text before it plus that word's first character.
          if (info.IndexOf(removeWord) > 0)
          {
            info = info.Substring(0, info.IndexOf(removeWord) + 1);
            break;
          }
        }
        if (info.IndexOf(Environment.NewLine) > 0)
        {
          info = info.Substring(0, info.IndexOf(Environment.NewLine));
        }

        // Idx continues 1-based from the rows already in the list, and WordFieldName holds the
        // group's field or table code.
        obsList.Add(new CheckAndVerifyFileInfo()
        {
          Idx = (obsList.Count + 1).ToString(),
          CheckContent = "检查文件 ",
          CheckResult = "出现错误",
          ErrorInfo = info,
          WordFieldName = item.Key
        });
      }
    }
  }
}
