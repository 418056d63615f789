/*
 * Gathers one archive (Zb) or two (Zb and Tb) from the user. Confirm then unzips each into a fresh
 * folder under Temp, picks XML tables out of fixed sub-paths chosen by the archive's extension,
 * and checks that both sides carry the same contract/consortium key. It then opens one of two
 * follow-up dialogs and closes itself. The path properties are filled by the Select methods and
 * read only by Confirm, and the private path fields are reset and refilled on every Confirm call.
 * Switching IsDzb clears both selections, so a path picked in one mode is never carried into the
 * other.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.IDataService;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.WPF.ViewModel
{
    public class GenerateZbjgggViewModel : BaseViewModel
    {
        private string _zbFilePath;
        private string _tbFilePath;
        /// <summary>
        /// Starts at 40 to match the initial IsDzb value of true; the IsDzb setter keeps the two in
        /// step afterwards (40 when true, 0 when false).
        /// </summary>
        private int _tbFileHeight = 40;
        private bool _isDzb = true;
        /// <summary>
        /// Hold the last loaded Zb and Tb tables; they are reassigned on each Confirm that gets
        /// that far, so they may still hold a previous run's document after an early return.
        /// </summary>
        private XDocument zbFileLawXml;
        private XDocument tbFileLawXml;
        /// <summary>
        /// Set to a new GUID-named folder per Confirm, so archives extracted by separate calls
        /// never land in the same directory.
        /// </summary>
        private string tempPath = "";
        private string _sbmxbXmlPath = "";
        private string _blmlXmlPath = "";
        private string _tbYzjlXmlPath;
        private string _yzjlXmlPath;

        /// <summary>
        /// The services go to the base class; the WindowManager and MessageBoxService members used
        /// below come from there.
        /// </summary>
        public GenerateZbjgggViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {

        }

        public string ZbFilePath
        {
            get { return _zbFilePath; }
            set
            {
                // Equal values return early, so re-selecting the same file raises no change
                // notification; the Tb and height setters below follow the same rule.
                if (_zbFilePath == value)
                    return;
                _zbFilePath = value;
                NotifyOfPropertyChange(nameof(ZbFilePath));
            }
        }

        public string TbFilePath
        {
            get { return _tbFilePath; }
            set
            {
                if (_tbFilePath == value)
                    return;
                _tbFilePath = value;
                NotifyOfPropertyChange(nameof(TbFilePath));
            }
        }

        public int TbFileHeight
        {
            get { return _tbFileHeight; }
            set
            {
                if (_tbFileHeight == value)
                    return;
                _tbFileHeight = value;
                NotifyOfPropertyChange(nameof(TbFileHeight));
            }
        }

        public bool IsDzb
        {
            get { return _isDzb; }
            set
            {
                if (_isDzb == value)
                    return;
                _isDzb = value;
                NotifyOfPropertyChange(nameof(IsDzb));
                // The paths are cleared after IsDzb is announced, so bindings see the new mode
                // before the emptied paths. Empty strings, not null, are written; Confirm treats
                // both as "nothing selected".
                ZbFilePath = "";
                TbFilePath = "";
                // Example: switching to false sets the height to 0, switching back to true
                // restores 40.
                TbFileHeight = _isDzb ? 40 : 0;
            }
        }

        public void Init()
        {
            // If IsDzb is already true the setter returns at once, so this call neither clears
            // previously chosen paths nor resets the height.
            this.IsDzb = true;
        }

        public void SelectZbFile()
        {
            // Both filters accept the same patterns; the label alone changes with the mode.
            string fileType = this.IsDzb ? "设保zip文件|*.zip;*.gt;*.gcxx;*.dyx;*.zzaq;*.ext4;*.qt;*.ext6;*.zgeit" : "中介Zip文件|*.zip;*.gt;*.gcxx;*.dyx;*.zzaq;*.ext4;*.qt;*.ext6;*.zgeit";
            // A cancelled dialog gives null or empty, which leaves any earlier selection in place
            // rather than blanking it.
            string file = MessageBoxService.ShowOpenFileDialog(fileType);
            if (!(string.IsNullOrEmpty(file)))
            {
                ZbFilePath = file;
            }
        }

        public void SelectTbFile()
        {
            // Unlike SelectZbFile, the filter label does not depend on the mode, since a Tb
            // archive is only asked for when IsDzb is true.
            string file = MessageBoxService.ShowOpenFileDialog("投保zip文件|*.zip;*.gt;*.gcxx;*.dyx;*.zzaq;*.ext4;*.qt;*.ext6;*.zgeit");
            if (!(string.IsNullOrEmpty(file)))
            {
                TbFilePath = file;
            }
        }

        public void Confirm()
        {
            try
            {
                if (string.IsNullOrEmpty(ZbFilePath))
                {
                    MessageBoxService.Warning("请选择设保/中介zip文件！");
                    return;
                }
                // The Tb archive is required only in the IsDzb mode; otherwise Confirm runs on the
                // Zb archive alone.
                if (IsDzb && string.IsNullOrEmpty(TbFilePath))
                {
                    MessageBoxService.Warning("请选择投保zip文件！");
                    return;
                }

                // 解压压缩包
                tempPath = AppDomain.CurrentDomain.BaseDirectory + "Temp\\" + Guid.NewGuid().ToString();
                // These fields survive between calls, so they are reset before any lookup;
                // otherwise a failed lookup could fall back on a path found in an earlier run.
                _sbmxbXmlPath = "";
                _blmlXmlPath = "";
                _tbYzjlXmlPath = null;
                _yzjlXmlPath = null;
                string BaseFolderPath = tempPath + "\\设保文件";
                // Extraction failure stops before any lookup; the Tb archive is extracted only in
                // the IsDzb mode, so tbFolderPath may not exist otherwise.
                if (!ZipHelper.UnZipFiles(ZbFilePath, BaseFolderPath, false, ""))
                {
                    MessageBoxService.Error("解压设保压缩包失败！");
                    return;
                }
                string tbFolderPath = tempPath + "\\投保文件";
                if (IsDzb)
                {
                    if (!ZipHelper.UnZipFiles(TbFilePath, tbFolderPath, false, ""))
                    {
                        MessageBoxService.Error("解压投保压缩包失败！");
                        return;
                    }
                }
                // 判断压缩包类型
                string zbFileExtension = Path.GetExtension(ZbFilePath).ToUpper();
                string tbFileExtension = "";
                switch (zbFileExtension)
                {
                    case ".GT":
                        // Directory.EnumerateFiles throws if the sub-folder is absent, for example
                        // when the archive's layout does not match its extension; that exception
                        // ends up in the catch block below.
                        _sbmxbXmlPath = Directory.EnumerateFiles(BaseFolderPath + @"\现场保险合同数据打包文件数据\基本DMS文件数据", "投保缴费明细表.xml").FirstOrDefault();
                        if(string.IsNullOrEmpty(_sbmxbXmlPath))
                            _sbmxbXmlPath = Directory.EnumerateFiles(BaseFolderPath + @"\现场保险合同数据打包文件数据\基本DMS文件数据", "缴费情况.xml").FirstOrDefault();
                        // Only ".GT" also locates a verification record in the guarantee package.
                        // Every other type leaves _yzjlXmlPath empty, since the fields are reset
                        // at the start of each call.
                        _yzjlXmlPath = Directory.EnumerateFiles(BaseFolderPath + @"\验证记录DMS文件数据", "首期缴纳凭证表.xml").FirstOrDefault();
                        if (string.IsNullOrEmpty(_yzjlXmlPath))
                            _yzjlXmlPath = Directory.EnumerateFiles(BaseFolderPath + @"\验证记录DMS文件数据", "缴费情况.xml").FirstOrDefault();
                        break;
                    case ".GCXX":
                        _sbmxbXmlPath = Directory.EnumerateFiles(BaseFolderPath + @"\工程险数据打包文件数据\基本DMS文件数据", "投保缴费明细表.xml").FirstOrDefault();
                        if (string.IsNullOrEmpty(_sbmxbXmlPath))
                            _sbmxbXmlPath = Directory.EnumerateFiles(BaseFolderPath + @"\工程险数据打包文件数据\基本DMS文件数据", "缴费情况.xml").FirstOrDefault();
                        break;
                    case ".DYX":
                        _sbmxbXmlPath = Directory.EnumerateFiles(BaseFolderPath + @"\改扩建数据打包文件数据\基本DMS文件数据", "投保缴费明细表.xml").FirstOrDefault();
                        if (string.IsNullOrEmpty(_sbmxbXmlPath))
                            _sbmxbXmlPath = Directory.EnumerateFiles(BaseFolderPath + @"\改扩建数据打包文件数据\基本DMS文件数据", "缴费情况.xml").FirstOrDefault();
                        break;
                    case ".ZZAQ":
                        _sbmxbXmlPath = Directory.EnumerateFiles(BaseFolderPath + @"\制造安装数据打包文件数据\基本DMS文件数据", "投保缴费明细表.xml").FirstOrDefault();
                        if (string.IsNullOrEmpty(_sbmxbXmlPath))
                            _sbmxbXmlPath = Directory.EnumerateFiles(BaseFolderPath + @"\制造安装数据打包文件数据\基本DMS文件数据", "缴费情况.xml").FirstOrDefault();
                        break;
                    case ".EXT4":
                        _sbmxbXmlPath = Directory.EnumerateFiles(BaseFolderPath + @"\EXT4数据打包文件数据\基本DMS文件数据", "投保缴费明细表.xml").FirstOrDefault();
                        if (string.IsNullOrEmpty(_sbmxbXmlPath))
                            _sbmxbXmlPath = Directory.EnumerateFiles(BaseFolderPath + @"\EXT4数据打包文件数据\基本DMS文件数据", "缴费情况.xml").FirstOrDefault();
                        break;
                    case ".QT":
                        _sbmxbXmlPath = Directory.EnumerateFiles(BaseFolderPath + @"\雇主保险合同数据打包文件数据\基本DMS文件数据", "投保缴费明细表.xml").FirstOrDefault();
                        if (string.IsNullOrEmpty(_sbmxbXmlPath))
                            _sbmxbXmlPath = Directory.EnumerateFiles(BaseFolderPath + @"\雇主保险合同数据打包文件数据\基本DMS文件数据", "缴费情况.xml").FirstOrDefault();
                        break;
                    case ".EXT6":
                        _sbmxbXmlPath = Directory.EnumerateFiles(BaseFolderPath + @"\EXT6数据打包文件数据\基本DMS文件数据", "投保缴费明细表.xml").FirstOrDefault();
                        if (string.IsNullOrEmpty(_sbmxbXmlPath))
                            _sbmxbXmlPath = Directory.EnumerateFiles(BaseFolderPath + @"\EXT6数据打包文件数据\基本DMS文件数据", "缴费情况.xml").FirstOrDefault();
                        break;
                    case ".ZGEIT":
                        // This type has no fixed folder: each top-level sub-folder of the
                        // extraction is searched in turn and the loop stops at the first one
                        // holding the table. If none does, the field ends as null, or stays ""
                        // when there are no sub-folders, and the emptiness check below reports it.
                        foreach (var item in Directory.GetDirectories(BaseFolderPath, "*").ToList())
                        {
                            _sbmxbXmlPath = Directory.EnumerateFiles(item, "投保缴费明细表.xml").FirstOrDefault();
                            if (File.Exists(_sbmxbXmlPath))
                                break;
                        }
                        break;
                    // Unrecognised extensions locate nothing here; the check below then reports a
                    // missing table.
                    default:
                        break;
                }
                string zbID = "";
                // A single check covers every case, including the default one and a ZGEIT archive
                // where no folder matched.
                if (string.IsNullOrEmpty(_sbmxbXmlPath))
                {
                    MessageBoxService.Error("未找到设保明细表，请删除设保压缩包进行重新打包！");
                    return;
                }
                zbFileLawXml = XDocument.Load(_sbmxbXmlPath);
                // Builds the key "CONTRACT_ID-CONSORTIUM". Example: "A1" and "B2" give "A1-B2". A
                // missing element makes ?. yield null, which concatenates as empty, so a table
                // lacking both gives "-".
                zbID = (zbFileLawXml.XPathSelectElement("/DS/CONTRACT_ID"))?.Value + "-" + (zbFileLawXml.XPathSelectElement("/DS/CONSORTIUM"))?.Value;
                // The second test is always true here once IsDzb holds, because the earlier check
                // returned when TbFilePath was empty. In the other mode the Tb-side fields stay ""
                // and null and are passed on like that.
                if (IsDzb && !string.IsNullOrEmpty(TbFilePath))
                {
                    // 判断压缩包类型
                    tbFileExtension = Path.GetExtension(TbFilePath).ToUpper();
                    switch (tbFileExtension)
                    {
                        case ".GT":
                            _blmlXmlPath = Directory.EnumerateFiles(tbFolderPath + @"\现场保险合同数据打包文件数据\投保DMS文件数据", "投保缴费明细表.xml").FirstOrDefault();
                            if (string.IsNullOrEmpty(_blmlXmlPath))
                                _blmlXmlPath = Directory.EnumerateFiles(tbFolderPath + @"\现场保险合同数据打包文件数据\投保DMS文件数据", "缴费情况.xml").FirstOrDefault();
                            // Only ".GT" and ".EXT6" locate a policy-side verification record. For
                            // other types the field stays empty.
                            _tbYzjlXmlPath = Directory.EnumerateFiles(tbFolderPath + @"\验证记录DMS文件数据", "保费分期缴纳凭证表.xml").FirstOrDefault();
                            if (string.IsNullOrEmpty(_tbYzjlXmlPath))
                                _tbYzjlXmlPath = Directory.EnumerateFiles(tbFolderPath + @"\验证记录DMS文件数据", "缴费情况.xml").FirstOrDefault();
                            break;
                        case ".GCXX":
                            _blmlXmlPath = Directory.EnumerateFiles(tbFolderPath + @"\工程险数据打包文件数据\投保DMS文件数据", "投保缴费明细表.xml").FirstOrDefault();
                            if (string.IsNullOrEmpty(_blmlXmlPath))
                                _blmlXmlPath = Directory.EnumerateFiles(tbFolderPath + @"\工程险数据打包文件数据\投保DMS文件数据", "缴费情况.xml").FirstOrDefault();
                            break;
                        case ".DYX":
                            _blmlXmlPath = Directory.EnumerateFiles(tbFolderPath + @"\改扩建数据打包文件数据\投保DMS文件数据", "投保缴费明细表.xml").FirstOrDefault();
                            if (string.IsNullOrEmpty(_blmlXmlPath))
                                _blmlXmlPath = Directory.EnumerateFiles(tbFolderPath + @"\改扩建数据打包文件数据\投保DMS文件数据", "缴费情况.xml").FirstOrDefault();
                            break;
                        case ".ZZAQ":
                            _blmlXmlPath = Directory.EnumerateFiles(tbFolderPath + @"\制造安装数据打包文件数据\投保DMS文件数据", "投保缴费明细表.xml").FirstOrDefault();
                            if (string.IsNullOrEmpty(_blmlXmlPath))
                                _blmlXmlPath = Directory.EnumerateFiles(tbFolderPath + @"\制造安装数据打包文件数据\投保DMS文件数据", "缴费情况.xml").FirstOrDefault();
                            break;
                        case ".EXT4":
                            _blmlXmlPath = Directory.EnumerateFiles(tbFolderPath + @"\EXT4数据打包文件数据\投保DMS文件数据", "投保缴费明细表.xml").FirstOrDefault();
                            if (string.IsNullOrEmpty(_blmlXmlPath))
                                _blmlXmlPath = Directory.EnumerateFiles(tbFolderPath + @"\EXT4数据打包文件数据\投保DMS文件数据", "缴费情况.xml").FirstOrDefault();
                            break;
                        case ".QT":
                            _blmlXmlPath = Directory.EnumerateFiles(tbFolderPath + @"\雇主保险合同数据打包文件数据\投保DMS文件数据", "投保缴费明细表.xml").FirstOrDefault();
                            if (string.IsNullOrEmpty(_blmlXmlPath))
                                _blmlXmlPath = Directory.EnumerateFiles(tbFolderPath + @"\雇主保险合同数据打包文件数据\投保DMS文件数据", "缴费情况.xml").FirstOrDefault();
                            break;
                        case ".EXT6":
                            _blmlXmlPath = Directory.EnumerateFiles(tbFolderPath + @"\EXT6数据打包文件数据\投保DMS文件数据", "投保缴费明细表.xml").FirstOrDefault();
                            if (string.IsNullOrEmpty(_blmlXmlPath))
                                _blmlXmlPath = Directory.EnumerateFiles(tbFolderPath + @"\EXT6数据打包文件数据\投保DMS文件数据", "缴费情况.xml").FirstOrDefault();
                            _tbYzjlXmlPath = Directory.EnumerateFiles(tbFolderPath + @"\验证记录DMS文件数据", "保费分期缴纳凭证表.xml").FirstOrDefault();
                            if (string.IsNullOrEmpty(_tbYzjlXmlPath))
                                _tbYzjlXmlPath = Directory.EnumerateFiles(tbFolderPath + @"\验证记录DMS文件数据", "缴费情况.xml").FirstOrDefault();
                            break;
                        case ".ZGEIT":
                            foreach (var item in Directory.GetDirectories(tbFolderPath, "*").ToList())
                            {
                                // The ZGEIT Tb lookup searches for a different file name than the
                                // Zb lookup, and it uses the same first-match loop over the
                                // top-level sub-folders.
                                _blmlXmlPath = Directory.EnumerateFiles(item, "雇主雇员监管备案.xml").FirstOrDefault();
                                if (File.Exists(_blmlXmlPath))
                                    break;
                            }
                            break;
                        default:
                            break;
                    }
                    string tbID = "";
                    // When the Tb extension matches no case, or its folders lack the tables, this
                    // error is raised, so a Zb/Tb pair of different types stops here.
                    if (string.IsNullOrEmpty(_blmlXmlPath))
                    {
                        MessageBoxService.Error("未找到备录明细表，请查看投保压缩包和设保压缩包是否为对应的类型，且都为正确格式");
                        return;
                    }
                    tbFileLawXml = XDocument.Load(_blmlXmlPath);
                    tbID = (tbFileLawXml.XPathSelectElement("/DS/CONTRACT_ID"))?.Value + "-" + (tbFileLawXml.XPathSelectElement("/DS/CONSORTIUM"))?.Value;
                    // Keys are compared as exact strings; two tables that both lack both elements
                    // each give "-" and therefore pass.
                    if (zbID != tbID)
                    {
                        MessageBoxService.Error($"对不起，上传的政保资料文件投退保信息（合同号-联合体代表人证件号：{zbID}）与您所上传的政保资料文件的对应其他文件信息（合同号-联合体代表人证件号：{tbID}）不一致。请仔细核对后再上传！");
                        return;
                    }
                }
                // Only a QT Zb archive in the IsDzb mode takes this branch; the dialog gets no
                // _yzjlXmlPath, which only the GT case ever fills.
                if (zbFileExtension == ".QT" && IsDzb)
                {
                    GtClsbYgjjViewModel item = this.GetNewVM<GtClsbYgjjViewModel>(true);
                    item.Init(_sbmxbXmlPath, _blmlXmlPath, _tbYzjlXmlPath, ZbFilePath, BaseFolderPath);
                    // FormHeight is read after Init and passed as the window's Height setting.
                    // ShowDialog is modal, so the next lines run only after the user closes the
                    // child dialog.
                    this.WindowManager.ShowDialog(item, null, new Dictionary<string, object> { { "Height", item.FormHeight } });
                }
                else
                {
                    ZbjgggDetailViewModel item = this.GetNewVM<ZbjgggDetailViewModel>(true);
                    // The first argument is the inverse of IsDzb, so the detail view receives true
                    // when only the Zb archive was supplied.
                    item.Init(!IsDzb, _sbmxbXmlPath, _blmlXmlPath, _tbYzjlXmlPath, _yzjlXmlPath, ZbFilePath, BaseFolderPath, TbFilePath);
                    this.WindowManager.ShowDialog(item, null, new Dictionary<string, object> { { "Height", item.FormHeight } });
                }
                // This view closes with result true only after a child dialog was shown; every
                // early return above leaves it open for another attempt.
                this.TryCloseAsync(true);
            }
            catch (Exception ex)
            {
                MessageBoxService.Error("生成文档异常，异常原因：" + ex.Message);
            }
        }

        public void Cancel()
        {
            // Closes with result false, so the caller can tell a cancel from the true result
            // Confirm gives after a dialog.
            this.TryCloseAsync(false);
        }
    }
}
