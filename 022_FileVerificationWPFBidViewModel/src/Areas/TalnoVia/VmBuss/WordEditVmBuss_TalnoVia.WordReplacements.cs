/*
 * Builds WordDataTable entries used to fill custom tables in this area's bid Word document. Most
 * methods pass InsertTable a two-element array of a table name and the content, plus the caller's
 * table list to append to. WORD提交的资料表 instead picks one of three prepared single-cell tables for
 * each matching table validation. Three methods have empty bodies and leave the list unchanged.
 */
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Business.Interface;

namespace FileVerification.WPF.Bid.ViewModel.Areas.TalnoVia.VmBuss
{
    public partial class WordEditVmBuss_TalnoVia : WordeEditVmBussBase
    {
        /// <summary>
        /// 自定义插入信息表中所填项目经理
        /// </summary>
        public void InsertProjectInfoCustomTable_FZR(ProjectNumberInfo projectMng, string content, List<WordDataTable> wordTabs)
        {
            // Any failure is rethrown as ErrorException with a prefix naming the project-manager
            // replacement; only the inner exception's message text carries over.
            try
            {

                // When the selected option equals this fixed value, the caller's content is
                // replaced by a fixed string before the table is built.
                if ("自来水供水".Equals(projectMng.Value))
                {
                    
                    content = "2FC714A93E9FC0B8D6291CBB17785D2B26E1AA3CA6389639559384AD61C751EBFC652EC849248F6A";
                }


                var values = new string[] { "自定义表名", content };
                // values is built after the possible replacement, so values[1] and content hold
                // the same text.
                this.InsertTable(projectMng, values, (x, y) => y = values[1], (x, y) => y = content, "", wordTabs);
            }
            catch (Exception ex)
            {
                throw new ErrorException("智慧网络系统封装投标文件时替换项目经理出错:" + ex.Message);
            }
        }
        /// <summary>
        /// 根据选中的公司类型，替换word文件文字表格内容
        /// </summary>
        public void ReplaceWord_1040156(ProjectNumberInfo projectNumberInfo, string wordValue, List<WordDataTable> wordDataTabs)
        {
            // Unlike the other InsertTable wrappers here, this one has no try block, so exceptions
            // reach the caller unwrapped.
            this.InsertTable(projectNumberInfo, new string[] { "自定义表名", wordValue }, (x, y) => y = wordValue, (x, y) => y = wordValue, "", wordDataTabs);
        }
        /// <summary>
        /// 插入对应的项目编码识别表
        /// </summary>
        /// <param name="projectNumberInfo"></param>
        /// <param name="content"></param>
        public void InsertProjectCodeIdentification(ProjectNumberInfo projectNumberInfo, string content, List<WordDataTable> wordDataTabs)
        {
            //自定义表名需要与word模板表格书签保持一致
            var values = new string[] { "自定义表名", content };
            this.InsertTable(projectNumberInfo, values, (x, y) => y = values[1], (x, y) => y = content, "", wordDataTabs);
        }

        /// <summary>
        /// The body is empty; wordDataTabs is returned unchanged.
        /// </summary>
        public void ReplaceAttachmentType(ProjectNumberInfo projectNumberInfo, List<WordDataTable> wordDataTabs)
        {
        }



        public List<WordDataTable> WORD提交的资料表()
        {
            var wordDataTabs = new List<WordDataTable>();
            //供应商代理制作
            #region 代理 
            WordDataTable dldataTable = new WordDataTable();
            // Datas is a list of rows, each a list of cells, so every table built here has one row
            // with one cell.
            NullList<NullList<TableTitle>> dl_datas = new NullList<NullList<TableTitle>>();
            dldataTable.Datas = dl_datas;

            NullList<TableTitle> dl_list = new NullList<TableTitle>();
            dl_list.Add(new TableTitle { Content= "采购人：示例单位甲" });

            dl_datas.Add(dl_list);
            #endregion
            //供应商中标制作
            #region 中标
            WordDataTable dataTable = new WordDataTable();
            NullList<NullList<TableTitle>> datas = new NullList<NullList<TableTitle>>();
            dataTable.Datas = datas;

            NullList<TableTitle> list = new NullList<TableTitle>();
            list.Add(new TableTitle { Content= "采购人：示例单位乙" });

            datas.Add(list);
            #endregion
            //供应商代理制作
            #region 法人
            WordDataTable dldataTable3 = new WordDataTable();
            NullList<NullList<TableTitle>> dl_datas3 = new NullList<NullList<TableTitle>>();
            dldataTable3.Datas = dl_datas3;

            NullList<TableTitle> dl_list3 = new NullList<TableTitle>();
            dl_list3.Add(new TableTitle { Content= "采购人示例单位丙" });

            dl_datas3.Add(dl_list3);
            #endregion
            

            // If no validation entry with this Id exists, no table is added and the list comes
            // back empty.
            var validateInfo = CurrentProjectInfo.BidderFileInfo.ValidateList.Where(v => v.Id == 18305).FirstOrDefault();
            if (validateInfo != null)
            {
                // One table is added for each table validation with Id 15 whose Self cell resolves
                // to a validation entry, so the result may hold zero, one or several tables.
                IEnumerable<TableValidate> tableValidates = CurrentProjectInfo.BidderFileInfo.TableValidates.Where(t => t.Id == 15);
                foreach (var table in tableValidates)
                {

                    // The Self-position cell's Id is used to look up the validation entry whose
                    // value drives the choice below.
                    var cellInfo = table.ValidateInfoCodes.FirstOrDefault(p => p.Position == EnumTableValidatePosition.Self);
                    if (cellInfo != null)
                    {
                        var validate1 = CurrentProjectInfo.BidderFileInfo.ValidateList.FirstOrDefault(v => v.Id == cellInfo.Id);
                        if (validate1 != null)
                        {
                            // A table is chosen only when both the value and CompanyValue match.
                            // If the value matches the second name but CompanyValue differs, the
                            // default table is added.
                            if (validate1.Value== "示例单位丁"&&CompanyValue.Equals(262145))
                            {
                                wordDataTabs.Add(dldataTable);
                            }
                            else
                            if (validate1.Value == "示例单位丙" & CompanyValue.Equals(262161))
                            {
                                wordDataTabs.Add(dldataTable3);
                            }
                            else wordDataTabs.Add(dataTable);
                        }
                    }
                }
            }
            // The caller receives a new list each time; nothing is stored on the instance.
            return wordDataTabs;
        }

        /// <summary>
        /// 自定义插入预留信息所填联系人，
        ///作为中标人时，联系人跟供应商代理服务商联系人不同
        /// </summary>
        public void InsertProjectInfoCustomTable_LXR(ProjectNumberInfo projectMng, string content, List<WordDataTable> wordTabs)
        {
            //联系人
            try
            {
                var values = new string[] { "自定义表名", content };
                // As with the project-manager method, failures are rethrown as ErrorException,
                // here prefixed as a contact-person replacement error.
                this.InsertTable(projectMng, values, (x, y) => y = values[1], (x, y) => y = content, "", wordTabs);
            }
            catch (Exception ex)
            {
                throw new ErrorException("智慧网络系统封装投标文件时替换联系人出错:" + ex.Message);
            }
        }

        /// <summary>
        /// The body is empty; wordDataTabs is left unchanged.
        /// </summary>
        public void ReplaceFileSsubmitSDTime(ProjectNumberInfo projectNumberInfo, List<WordDataTable> wordDataTabs)
        {
        }


        /// <summary>
        /// The body is empty; wordDataTabs is left unchanged.
        /// </summary>
        public void ReplaceFileSsubmitEDTime(ProjectNumberInfo projectNumberInfo, List<WordDataTable> wordDataTabs)
        {
        }
    }
}
