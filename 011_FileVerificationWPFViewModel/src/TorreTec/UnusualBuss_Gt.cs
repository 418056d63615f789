/*
 * Adjusts project data for one template family before a project opens and before its quick-edit
 * tabs load, overriding two hooks of UnusualBussBase. BeforeLoadData works when both HT files sit
 * in the project directory: it appends the HT project-info field names to the first HT chapter's
 * Word template config and saves that config. For a new FjOneGt file, it also copies table data
 * types from an application config XML into the project's gdOneExecl.xml and reports through its
 * out flag that the Word document needs updating. BeforeLoadQuickEditTabItem adds one HT tab to a
 * project-info or project-reuse view model, skipping it when a tab with that display name already
 * exists.
 */
using System;
using System.Linq;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System.IO;
using System.Xml.Linq;
using System.Xml.XPath;
using Newtonsoft.Json.Linq;
using FileVerification.Business;
using DataManager = FileVerification.Business.DataManager;
using FileVerification.Business.TorreTec;
using System.Timers;
using System.Windows;
using Newtonsoft.Json;
using System.Windows.Forms;
using Caliburn.Micro;
using FileVerification.WPF.ViewModelBase.Interface;
using FileVerification.WPF.ViewModel.Buss;

namespace FileVerification.WPF.ViewModel.TorreTec
{
    public class UnusualBuss_Gt : UnusualBussBase
    {
        /// <summary>
        /// 项目文件打开前显示查看修改表页面判断
        /// </summary>
        /// <param name="prjFile"></param>
        /// <param name="isNewFile"></param>
        /// <param name="isNeedUpdateWord"></param>
        public override void BeforeLoadData(BidderFileInfo prjFile,bool isNewFile, out bool isNeedUpdateWord)
        {
            // An out parameter must be set on every path, so it starts false and becomes true only
            // after the attachment XML is rewritten.
            isNeedUpdateWord = false;
            //如果包含招修订追加后判断有无项目编号且是后续修改（只修改配置信息）
            if (File.Exists($"{prjFile.BaseDir}{GtFileInfo.HtFileName}") && File.Exists($"{prjFile.BaseDir}{GtFileInfo.HtProjInfo}"))
            {
                var projInfoList = TorreTecManager.LoadHtProjectInfos(prjFile);

                // Only the first config flagged IsHtChapter is changed; when none is flagged,
                // nothing is edited or saved.
                var market = prjFile.WordTemplateConfigList.FirstOrDefault(x => x.IsHtChapter == true);
                if (market != null)
                {
                    market.IsWordCanEdit = true;
                    // The field names form a comma-separated list, e.g. names x and y become
                    // "x,y".
                    var arr = projInfoList.Select(x => x.WordFieldName).ToArray();
                    if (string.IsNullOrEmpty(market.ContainwordFieldName))
                    {
                        market.ContainwordFieldName = string.Join(",", arr);
                    }
                    else
                    {
                        // Appends to the existing list, e.g. "a" plus x and y gives "a,x,y"; names
                        // already present are appended again.
                        market.ContainwordFieldName = market.ContainwordFieldName + "," + string.Join(",", arr);
                    }
                    // Saves the changed template config list so the edits outlast this call.
                    DataManager.ConfigInfoManager.UpdateTemplateConfigList(prjFile);
                }
            }

            //新的附件一处理
            if (isNewFile && prjFile.TemplateFileType == TemplateFileType.FjOneGt)
            {
                var jsonFileName = AppDomain.CurrentDomain.BaseDirectory + "config\\gt\\SigleDZGGAttrForGt.xml";
                // Only the application config file is checked for existence; XElement.Load on
                // gdOneExecl.xml throws if that project file is absent.
                if (File.Exists(jsonFileName))
                {
                    var sigleFileName = prjFile.BaseDir + "gdOneExecl.xml";
                    var xDocument = XElement.Load(sigleFileName);
                    var attrList = XElement.Load(jsonFileName);
                    foreach (var el in attrList.XPathSelectElements("tablelist/table"))
                    {
                        // Finds the first table anywhere in the project XML whose MarkName
                        // attribute equals that of the config table; config tables with no match
                        // are skipped.
                        var findEl = xDocument.XPathSelectElement(".//table[@" + WordXmlPrjItemAttrName.MarkName + "='" + XmlHelper.GetXmlAttributeValue(el,WordXmlPrjItemAttrName.MarkName)+"']");
                        if (findEl!=null)
                        {
                            // The current data type and the default data type both receive the
                            // config table's TableDataType value.
                            findEl.SetAttributeValue(WordXmlPrjItemAttrName.TableDataType, XmlHelper.GetXmlAttributeValue(el, WordXmlPrjItemAttrName.TableDataType));
                            findEl.SetAttributeValue(WordXmlPrjItemAttrName.TableDefalultDataType, XmlHelper.GetXmlAttributeValue(el, WordXmlPrjItemAttrName.TableDataType));
                        }
                    }
                    // Saved once after all tables are processed, not per table.
                    xDocument.Save(sigleFileName);
                    // Signals the caller that the Word document must be regenerated from the
                    // changed XML.
                    isNeedUpdateWord = true;
                }
            }
        }

        /// <summary>
        /// 加载快编前处理
        /// </summary>
        /// <param name="prjFile"></param>
        /// <param name="t"></param>
        public override void BeforeLoadQuickEditTabItem<T>(BidderFileInfo prjFile,T t)
        {
          
            // Handles only these two view model types; any other T leaves the tabs unchanged.
            if(t is ProjectInfoViewModel prjInfoVm)
            {
                //如果包含招修订追加
                if (File.Exists($"{prjFile.BaseDir}{GtFileInfo.HtFileName}") && File.Exists($"{prjFile.BaseDir}{GtFileInfo.HtProjInfo}"))
                {
                    // Looks for an existing HT tab by display name, so repeated calls add the tab
                    // at most once.
                    if (!prjInfoVm.TabItems.Any(x => x.DisplayName == ProjectInfoTabName.HtXg))
                    {
                        var tabParam = new ProjectInfoTabParam();
                        tabParam.PageSource = "";
                        tabParam.TabId = ProjectInfoTabId.HtXg;
                        tabParam.TabName = ProjectInfoTabName.HtXg;
                        tabParam.IsShowPage = true;
                        tabParam.MarkName = ProjectInfoTabName.HtXg;
                        var projInfos = TorreTecManager.GetHtProjInfos(prjFile);
                        // The tab shows only the project infos returned for this file, referenced
                        // by Id.
                        tabParam.ProjectInfoIds = projInfos.Select(x=>x.Id).ToList();
                        tabParam.DefalultGroupName = "2";
                        var tvm = VmBussFactory.CreateProjectInfoTextViewModel(prjFile.TemplateFileType, prjInfoVm.ProjectEditInfo, tabParam, false);
                        tvm.IsInWordPage = prjInfoVm.IsInWordPage;
                        // A view model with a blank DisplayName is discarded and not added.
                        if (!string.IsNullOrWhiteSpace(tvm.DisplayName))
                        {
                            prjInfoVm.TabItems.Add(tvm);
                        }
                        if (!string.IsNullOrEmpty(prjInfoVm.LastSelectTabId))
                        {
                            // Restores the earlier selection; if no tab has LastSelectTabId,
                            // SelectedTab becomes null.
                            prjInfoVm.SelectedTab = prjInfoVm.TabItems.FirstOrDefault(x => x.TabId == prjInfoVm.LastSelectTabId);
                        }
                        
                    }
                }
            }else if (t is ProjectReuseInfoViewModel prjReuseInfoVm)
            {
                //如果包含招修订追加
                if (File.Exists($"{prjFile.BaseDir}{GtFileInfo.HtFileName}"))
                {
                    // This branch needs only the HT file, not the HT project-info file, and does
                    // not restore a tab selection.
                    if (!prjReuseInfoVm.TabItems.Any(x => x.DisplayName == ProjectInfoTabName.HtXg))
                    {
                        // The tab is added only when at least one project number field is flagged
                        // IsHtField.
                        if (prjReuseInfoVm.ProjectEditInfo.AllProjectNumberList.Any(x => x.IsHtField))
                        {
                            var tabParam2 = new ProjectInfoTabParam();
                            tabParam2.PageSource = "";
                            tabParam2.TabId = ProjectInfoTabId.HtXg;
                            tabParam2.TabName = ProjectInfoTabName.HtXg;
                            tabParam2.IsShowPage = true;
                            tabParam2.MarkName = ProjectInfoTabName.HtXg;
                            var projInfos = TorreTecManager.GetHtProjInfos(prjFile);
                            tabParam2.ProjectInfoIds = projInfos.Select(x => x.Id).ToList();
                            tabParam2.DefalultGroupName = "2";
                            var tvm = VmBussFactory.CreateProjectInfoTextViewModel(prjFile.TemplateFileType, prjReuseInfoVm.ProjectEditInfo, tabParam2,true);
                            if (!string.IsNullOrWhiteSpace(tvm.DisplayName))
                            {
                                prjReuseInfoVm.TabItems.Add(tvm);
                            }
                        }
                      

                    }
                    
                }
            }
        }
    }
}
