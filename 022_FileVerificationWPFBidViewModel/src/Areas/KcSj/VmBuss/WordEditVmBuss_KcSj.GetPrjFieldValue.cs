/*
 * Supplies the KcSj overrides of the word-edit business base class. It reads named values from
 * project rows, turns rule definitions into InputValidate entries on per-table TableValidate
 * objects, and writes text, dates and photos into the open Word document. ProjectTableInfo decides
 * which placeholder each rule gets and calls InsertWordField. InsertWordField creates or updates
 * entries in prjInfoTextVm.CurrentProjectInfo.TableValidates. GetRulePhoto later reads those
 * entries back for the same table id and returns at once when there are none. The WriteWordNotity
 * and Get*Value handlers push a chosen value into a document field, mirror it into the shared
 * value caches and refresh the matching view control.
 */
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using FileVerification.EnvironmentUtil;
using FileVerification.Business.Reposity;
using System.Xml.Linq;
using FileVerification.WPF.ViewModelBase.Common;
using System.Windows.Forms;
using FileVerification.WPF.ViewModelBase.Interface;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase;
using System.Windows;
using FileVerification.WPF.ViewModelBase.Business;
using FileVerification.WPF.Bid.ViewModel.Areas.KcSj.ViewModel;
using FileVerification.Business.Reposity.Interface;

namespace FileVerification.WPF.Bid.ViewModel.Areas.KcSj.VmBuss
{
    /// <summary>
    /// 投标文档编辑器
    /// </summary>
    public class WordEditVmBuss_KcSj : WordeEditVmBussBase
    {
        #region 获取规则插入数据
        /// <summary>
        /// 获取工程的
        /// </summary>
        public override string GetPrjFieldValue(ProjectSpecializedRowInfo x)
        {
            // Finds the first tab row whose value is named 标段名称 and returns that row's Value. When
            // no row has this name, FirstOrDefault gives null. When the name appears twice, the
            // first row in TabRows order wins.
            return x.TabRows.Where(y => y.Value.Name == "标段名称").Select(z => z.Value.Value).FirstOrDefault();
        }
        /// <summary>
        /// 工程规模
        /// </summary>
        public override string GetPrjFieldValue2(ProjectSpecializedRowInfo x)
        {
            // Same lookup as the previous override, keyed on the row name 工程规模; a missing row
            // returns null.
            return x.TabRows.Where(y => y.Value.Name == "工程规模").Select(z => z.Value.Value).FirstOrDefault();
        }
        /// <summary>
        /// 计 划 工 期
        /// </summary>
        public override string GetPrjFieldValue3(ProjectSpecializedRowInfo x)
        {
            // Same lookup keyed on 计划工期. The name is matched exactly, so the spaced form in the
            // summary would not match.
            return x.TabRows.Where(y => y.Value.Name == "计划工期").Select(z => z.Value.Value).FirstOrDefault();
        }
        /// <summary>
        /// 要害部位面积
        /// </summary>
        public override string GetPrjFieldValue4(ProjectSpecializedRowInfo x)
        {
            // Same lookup keyed on 要害部位防护面积.
            return x.TabRows.Where(y => y.Value.Name == "要害部位防护面积").Select(z => z.Value.Value).FirstOrDefault();
        }
        /// <summary>
        /// 防护计划
        /// </summary>
        public override string GetPrjFieldValue5(ProjectSpecializedRowInfo x)
        {
            // Same lookup keyed on 工程标准防护计划.
            return x.TabRows.Where(y => y.Value.Name == "工程标准防护计划").Select(z => z.Value.Value).FirstOrDefault();
        }
        /// <summary>
        /// 防护时间
        /// </summary>
        public override string GetPrjFieldValue6(ProjectSpecializedRowInfo x)
        {
            // Same lookup keyed on 要害部位防护计划时间.
            return x.TabRows.Where(y => y.Value.Name == "要害部位防护计划时间").Select(z => z.Value.Value).FirstOrDefault();
        }
        /// <summary>
        /// 接地
        /// </summary>
        public override string GetPrjFieldValue7(ProjectSpecializedRowInfo x)
        {
            // Same lookup keyed on 接地电阻.
            return x.TabRows.Where(y => y.Value.Name == "接地电阻").Select(z => z.Value.Value).FirstOrDefault();
        }
        /// <summary>
        /// 开工日期
        /// </summary>
        public override string GetPrjFieldValue8(ProjectSpecializedRowInfo x)
        {
            // Unlike the other overrides, this one converts the matched row value to a date before
            // returning it, so the caller gets display text rather than the stored string.
            return x.TabRows.Where(y => y.Value.Name == "开工日期").Select(z =>
            {
                // Only a non-empty stored value is sent to Helper.ToDateTime. The result is
                // formatted as a four-digit year, two-digit month and two-digit day, followed by
                // 年, 月 and 日 respectively.
                if (!string.IsNullOrEmpty(z.Value.Value))
                {
                    return Helper.ToDateTime(z.Value.Value).ToString("yyyy年MM月dd日");
                }
                else
                {
                    // An empty or null stored value gives an empty string. No matching row still
                    // gives null from FirstOrDefault, so callers can see both outcomes.
                    return "";
                }
            }).FirstOrDefault();
        }

        #endregion

        /// <summary>
        /// 招标文件中项目基本情况的规则
        /// </summary>
        public override void ProjectTableInfo(ProjectTable tb, ValidateInfo validateRegex, List<ValidateInfo> validateRegexs, string regex, string context)
        {
            // Collects the table's regex parameters for every rule code in validateRegexs, as
            // name/value pairs. The checks below read keys such as holidayNum2 and jbNum from this
            // collection.
            var param = GetRegexParams(tb,validateRegexs.Select(x=>x.ValidateCode).ToList());
            // A holidayNum2 value of 0 fills the main rule's field with "/". Passing true as flag
            // makes this replace the Context of an existing entry instead of adding a second one.
            if (param.Any(x => x.Key == "holidayNum2" && x.Value == "0")) {
                this.InsertWordField(tb, validateRegex, "/", validateRegexs, true);
            }
            if (param.Any(x => x.Key == "holayNum2" && x.Value == "0"))
            {
                this.InsertWordField(tb, validateRegex, "/", validateRegexs, true);
            }
            // jbNum selects the placeholder for the main rule: 0 gives "/", 004 gives 设备 and 005
            // gives 材料. The checks are independent ifs, so 004 and 005 also satisfy the "not 0"
            // test further down, and that branch runs after them.
            if (param.Any(x => x.Key == "jbNum" &&  x.Value == "0"))
            {
                this.InsertWordField(tb, validateRegex, "/", validateRegexs, true);
            }
            if (param.Any(x => x.Key == "jbNum" && x.Value == "004"))
            {
                this.InsertWordField(tb, validateRegex, "设备", validateRegexs, true);
            }
            if (param.Any(x => x.Key == "jbNum" && x.Value == "005"))
            {
                this.InsertWordField(tb, validateRegex, "材料", validateRegexs, true);
            }
            // Any jbNum other than 0 runs this branch, including 004, 005 and noVal. Every rule in
            // the list gets an entry. A rule whose own parameter is 0 gets "/", and any other rule
            // gets the text built from the main rule's RuleContext and the parameters.
            if (param.Any(x => x.Key == "jbNum" && x.Value != "0"))
            {
                foreach (var info in validateRegexs)
                {
                    // The parameters are indexed by the rule's ValidateCode, so each rule code in
                    // validateRegexs is expected to appear as a key in param.
                    if (param[info.ValidateCode]=="0")
                    {
                        this.InsertWordField(tb, info, "/", validateRegexs);
                    }
                    else
                    {
                        // The text is built from validateRegex.RuleContext, not from info's own
                        // rule. As a result, every non-zero rule receives the same generated text.
                        var context1 = this.GetContext(validateRegex.RuleContext, param);
                        this.InsertWordField(tb, info, context1, validateRegexs);
                    }
                }
                // context is replaced with the generated text, and this value is what the base
                // ProjectTableInfo receives below.
                context = this.GetContext(validateRegex.RuleContext, param);
            }
            // noVal also passed the "not 0" test above. This branch then writes an empty value to
            // the main rule with flag true. After that it adds empty entries for the other rules.
            if(param.Any(x => x.Key == "jbNum" && x.Value == "noVal"))
            {
                this.InsertWordField(tb, validateRegex, "", validateRegexs, true);
                foreach (var info in validateRegexs)
                {
                    // The rule with Code 0JD6407AE75 is left out of the empty fill. It keeps
                    // whatever it received in the earlier branch.
                    if(info.Code!= "0JD6407AE75")
                    this.InsertWordField(tb, info, "", validateRegexs);
                }

                context = this.GetContext(validateRegex.RuleContext, param);
            }
            // The base handling runs only after all placeholder entries are in place. It receives
            // context, which may have been rewritten by one of the branches above.
            base.ProjectTableInfo(tb, validateRegex, validateRegexs, regex, context);
            // After the base call, any rule that has a ConditionFunction that does not pass
            // CheckConditionFunction gets its field blanked. Because flag is true, an existing
            // entry is blanked in place.
            foreach (var info in validateRegexs)
            {
                if (!string.IsNullOrEmpty(info.ConditionFunction))
                {
                    if (!CheckConditionFunction(info.ConditionFunction))
                    {
                        this.InsertWordField(tb, info, "", validateRegexs, true);

                    }
                }
            }

        }

        /// <summary>
        /// Adds or updates InputValidate entries for one rule on the TableValidate whose Id equals
        /// tb.Id, and creates that table when it is absent. A context containing # is split into
        /// numbered entries. Any other context gives one entry, or one entry per command part when
        /// CommandName starts with GetCompanyManagerInfo. Every new entry receives the SelectInfos
        /// of the sub-rules whose Code is listed in info.TableColumn. flag matters only for an
        /// existing table with a context that has no #.
        /// </summary>
        protected void InsertWordField(ProjectTable tb, ValidateInfo info, string context, List<ValidateInfo> list,bool flag=false)
        {
            // Existing-table path: entries are merged into the TableValidate already stored on the
            // current project for this id.
            if (prjInfoTextVm.CurrentProjectInfo.TableValidates.Any(x => x.Id == tb.Id))
            {
                var table = prjInfoTextVm.CurrentProjectInfo.TableValidates.Where(x => x.Id == tb.Id).FirstOrDefault();
                if (table != null)
                {
                    // A context containing # is treated as a list of values, one per numbered
                    // field.
                    if (context.Contains("#"))
                    {
                        // Text before the first # is dropped. For example, context a#x#y gives n =
                        // 3, so i runs over 1 and 2 and creates Name#1 holding x and Name#2
                        // holding y.
                        int n = context.Split('#').Length;
                        for (int i = 1; i < n; i++)
                        {
                            // A numbered field that already exists on the table is kept unchanged.
                            // Repeated calls therefore neither duplicate nor overwrite it, and its
                            // command-name entries are skipped as well.
                            if (table.InputValidates.Any(x => x.WordFieldName == info.WordFieldName + "#" + i))
                            {
                                continue;
                            }
                            // Only the segment after the i-th # becomes the Context of this entry.
                            var cont = context.Split('#')[i];
                            var input = new InputValidate()
                            {
                                WordFieldName = info.WordFieldName + "#" + i,
                                Context = cont,
                                Type = info.Type,
                                RegexTextFunction = info.RegexTextFunction
                            };
                            table.InputValidates.Add(input);
                            // TableColumn is split on both the ASCII and the full-width comma, so
                            // info.TableColumn must be non-null here. For each code, the first
                            // sub-rule with that Code across all rules in list supplies options,
                            // and all of its SelectInfos are appended to the entry.
                            foreach (var item in info.TableColumn.Split(new[] { ',', '，' }))
                            {
                                var columnInfo = list.SelectMany(x => x.SubValidate).Where(x => x.Code == item).Select(x => x.SelectInfos).FirstOrDefault();
                                if (columnInfo != null)
                                {
                                    foreach (var selectInfo in columnInfo)
                                    {
                                        input.SelectInfos.Add(selectInfo);
                                    }
                                }
                            }
                            // When the first |-separated part of CommandName is
                            // GetCompanyManagerInfo, one extra entry is added for every part, that
                            // name included. Each extra entry is named after the part plus the
                            // index, without #. For example, GetCompanyManagerInfo|X at i = 2
                            // gives GetCompanyManagerInfo2 and X2.
                            if (!string.IsNullOrEmpty(info.CommandName) && info.CommandName.Split('|')[0] == "GetCompanyManagerInfo")
                            {
                                foreach (var add in info.CommandName.Split('|'))
                                {
                                    var add2 = new InputValidate()
                                    {
                                        Context = cont,
                                        WordFieldName = add + i,
                                        Type = info.Type,
                                        RegexTextFunction = info.RegexTextFunction,
                                    };
                                    table.InputValidates.Add(add2);
                                    foreach (var item in info.TableColumn.Split(new[] { ',', '，' }))
                                    {
                                        var columnInfo2 = list.SelectMany(x => x.SubValidate).Where(x => x.Code == item).Select(x => x.SelectInfos).FirstOrDefault();
                                        if (columnInfo2 != null)
                                        {
                                            foreach (var selectInfo in columnInfo2)
                                            {
                                                add2.SelectInfos.Add(selectInfo);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // With flag set, a same-named entry is updated in place; when there is
                        // none, the entry or entries are added as in the non-flag path.
                        if (flag)
                        {
                            var flag1 = table.InputValidates.Any(x => x.WordFieldName == info.WordFieldName);
                            if (flag1)
                            {
                                // Only the first matching entry's Context changes. Its
                                // SelectInfos, Type and other fields stay as they were.
                                table.InputValidates.Where(x => x.WordFieldName == info.WordFieldName).FirstOrDefault().Context = context;
                            }
                            else
                            {
                                // For a GetCompanyManagerInfo command list, the per-part entries
                                // take the place of the plain entry. No entry named
                                // info.WordFieldName is added.
                                if (!string.IsNullOrEmpty(info.CommandName) && info.CommandName.Split('|')[0] == "GetCompanyManagerInfo")
                                {
                                    foreach (var add in info.CommandName.Split('|'))
                                    {
                                        var add2 = new InputValidate()
                                        {
                                            Context = context,
                                            WordFieldName = add,
                                            Type = info.Type,
                                            RegexTextFunction = info.RegexTextFunction,
                                        };
                                        table.InputValidates.Add(add2);
                                        foreach (var item in info.TableColumn.Split(new[] { ',', '，' }))
                                        {
                                            var columnInfo2 = list.SelectMany(x => x.SubValidate).Where(x => x.Code == item).Select(x => x.SelectInfos).FirstOrDefault();
                                            if (columnInfo2 != null)
                                            {
                                                foreach (var selectInfo in columnInfo2)
                                                {
                                                    add2.SelectInfos.Add(selectInfo);
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {

                                    var input = new InputValidate()
                                    {
                                        Context = context,
                                        WordFieldName = info.WordFieldName,
                                        Type = info.Type,
                                        RegexTextFunction = info.RegexTextFunction,
                                    };
                                    table.InputValidates.Add(input);
                                    foreach (var item in info.TableColumn.Split(new[] { ',', '，' }))
                                    {
                                        var columnInfo = list.SelectMany(x => x.SubValidate).Where(x => x.Code == item).Select(x => x.SelectInfos).FirstOrDefault();
                                        if (columnInfo != null)
                                        {
                                            foreach (var selectInfo in columnInfo)
                                            {
                                                input.SelectInfos.Add(selectInfo);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without flag, entries are appended with no check for an existing
                            // name. A second call with the same rule therefore adds a second entry
                            // with the same field name.
                            if (!string.IsNullOrEmpty(info.CommandName) && info.CommandName.Split('|')[0] == "GetCompanyManagerInfo")
                            {
                                foreach (var add in info.CommandName.Split('|'))
                                {
                                    var add2 = new InputValidate()
                                    {
                                        Context = context,
                                        WordFieldName = add,
                                        Type = info.Type,
                                        RegexTextFunction = info.RegexTextFunction,
                                    };
                                    table.InputValidates.Add(add2);
                                    foreach (var item in info.TableColumn.Split(new[] { ',', '，' }))
                                    {
                                        var columnInfo2 = list.SelectMany(x => x.SubValidate).Where(x => x.Code == item).Select(x => x.SelectInfos).FirstOrDefault();
                                        if (columnInfo2 != null)
                                        {
                                            foreach (var selectInfo in columnInfo2)
                                            {
                                                add2.SelectInfos.Add(selectInfo);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {

                                // A plain entry carrying the rule's own field name, type and text
                                // function, with the given context.
                                var input = new InputValidate()
                                {
                                    Context = context,
                                    WordFieldName = info.WordFieldName,
                                    Type = info.Type,
                                    RegexTextFunction = info.RegexTextFunction,
                                };
                                table.InputValidates.Add(input);

                                foreach (var item in info.TableColumn.Split(new[] { ',', '，' }))
                                {
                                    var columnInfo = list.SelectMany(x => x.SubValidate).Where(x => x.Code == item).Select(x => x.SelectInfos).FirstOrDefault();
                                    if (columnInfo != null)
                                    {
                                        foreach (var selectInfo in columnInfo)
                                        {
                                            input.SelectInfos.Add(selectInfo);
                                        }
                                    }
                                }
                            }
                        }
                    }

                }

            }
            else
            {
                // New-table path: the TableValidate is built locally and attached to the project
                // only after its entries are filled.
                var table = new TableValidate()
                {
                    Id = tb.Id,
                };
                // Uses the same numbered split as the existing-table path. The already-present
                // check is left out because the table starts empty.
                if (context.Contains("#"))
                {int n= context.Split('#').Length;
                    for (int i = 1; i < n; i++)
                    {
                        var cont = context.Split('#')[i];
                        var input = new InputValidate()
                        {
                            WordFieldName = info.WordFieldName + "#" + i,
                            Context = cont,
                            Type = info.Type,
                            RegexTextFunction = info.RegexTextFunction,
                        };
                        table.InputValidates.Add(input);
                        foreach (var item in info.TableColumn.Split(new[] { ',', '，' }))
                        {
                            var columnInfo = list.SelectMany(x => x.SubValidate).Where(x => x.Code == item).Select(x => x.SelectInfos).FirstOrDefault();
                            if (columnInfo != null)
                            {
                                foreach (var selectInfo in columnInfo)
                                {
                                    input.SelectInfos.Add(selectInfo);
                                }
                            }
                        }
                        // The same GetCompanyManagerInfo expansion as above, with field names
                        // formed as the part plus the index.
                        if (!string.IsNullOrEmpty(info.CommandName) && info.CommandName.Split('|')[0] == "GetCompanyManagerInfo")
                        {
                            foreach (var add in info.CommandName.Split('|'))
                            {
                                var add2 = new InputValidate()
                                {
                                    Context = cont,
                                    WordFieldName = add + i,
                                    Type = info.Type,
                                    RegexTextFunction = info.RegexTextFunction,
                                };
                                table.InputValidates.Add(add2);
                                foreach (var item in info.TableColumn.Split(new[] { ',', '，' }))
                                {
                                    var columnInfo2 = list.SelectMany(x => x.SubValidate).Where(x => x.Code == item).Select(x => x.SelectInfos).FirstOrDefault();
                                    if (columnInfo2 != null)
                                    {
                                        foreach (var selectInfo in columnInfo2)
                                        {
                                            add2.SelectInfos.Add(selectInfo);
                                        }
                                    }
                                }
                            }
                        }
                        
                    }
                }
                else
                {
                    // For a new table with a single value, a rule whose command list does not
                    // start with GetCompanyManagerInfo gets one plain entry.
                    if (string.IsNullOrEmpty(info.CommandName) || info.CommandName.Split('|')[0] != "GetCompanyManagerInfo")
                    {
                        // A single entry for the rule, carrying its own field name.
                        var input = new InputValidate()
                        {
                            Context = context,
                            WordFieldName = info.WordFieldName,
                            Type = info.Type,
                            RegexTextFunction = info.RegexTextFunction,
                        };
                        table.InputValidates.Add(input);
                        foreach (var item in info.TableColumn.Split(new[] { ',', '，' }))
                        {
                            var columnInfo = list.SelectMany(x => x.SubValidate).Where(x => x.Code == item).Select(x => x.SelectInfos).FirstOrDefault();
                            if (columnInfo != null)
                            {
                                foreach (var selectInfo in columnInfo)
                                {
                                    input.SelectInfos.Add(selectInfo);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Reaching this branch means the first part is GetCompanyManagerInfo, so
                        // one entry is created per command part, each named exactly as the part.
                        var commandName = info.CommandName.Split('|')[0];
                        if (commandName == "GetCompanyManagerInfo")
                        {
                            foreach (var add in info.CommandName.Split('|'))
                            {
                                var input = new InputValidate()
                                {
                                    Context = context,
                                    WordFieldName = add,
                                    Type = info.Type,
                                    RegexTextFunction = info.RegexTextFunction,
                                };
                                table.InputValidates.Add(input);
                                foreach (var item in info.TableColumn.Split(new[] { ',', '，' }))
                                {
                                    var columnInfo = list.SelectMany(x => x.SubValidate).Where(x => x.Code == item).Select(x => x.SelectInfos).FirstOrDefault();
                                    if (columnInfo != null)
                                    {
                                        foreach (var selectInfo in columnInfo)
                                        {
                                            input.SelectInfos.Add(selectInfo);
                                        }
                                    }
                                }
                            }
                        }
                    }

                }

                // Once the table is attached, a later call for the same tb.Id takes the
                // existing-table path and merges into it.
                prjInfoTextVm.CurrentProjectInfo.TableValidates.Add(table);
            }
        }
        /// <summary>
        /// word文档中的文本框插入
        /// </summary>
        public override void GetRulePhoto(ValidateInfo validateRegex, ProjectTable tb, List<ValidateInfo> validateRegexs1, string regex, string context)
        {
            #region 拼凑数据
            // Reads the entries stored for tb.Id. When the project has no such table, nothing is
            // written to the document.
            var inputValidate = prjInfoTextVm.CurrentProjectInfo.TableValidates.Where(x => x.Id == tb.Id).FirstOrDefault()?.InputValidates;
            if (inputValidate == null)
            {
                return;
            }
            // Matches the prefix 投标人拟任职务：, then five word runs separated by 、, then the ending
            // 等5人. In .NET, \w also matches CJK characters.
            Regex jianlin = new Regex("^投标人拟任职务：(\\w)+、(\\w)+、(\\w)+、(\\w)+、(\\w)+等5人");
            // The template form, with § markers and full-width brackets. It selects the second
            // block only when the bracketed five-post form does not match.
            Regex execl = new Regex("^投标人拟任职务：§项目§经理、§技术§负责人、§（[^§]*）负责人、§（[^§]*§）负责人、（[^()]*）岗位§管理人员§等5人");
            // Either form selects this block: the text shows five posts each written as
            // "name（detail）", or it matches the simpler jianlin form.
            if (new Regex("^投标人拟任职务：(\\w)+（(\\w)+）、(\\w)+（(\\w)+）、(\\w)+（(\\w)+）、(\\w)+（(\\w)+）、(\\w)+（(\\w)+）等5人").IsMatch(context) || jianlin.IsMatch(context))
            {
                // The filled values are read as key/value pairs. A field is found whether it is
                // stored under its plain name or under its #1 name.
                var fillValue = GetFillValueVm.Value.OfType<KeyValuePair<string, string>>().ToList();
                var post = new List<KeyValuePair<ProjectNumberInfo, ProjectNumberInfo>>();
                foreach (var item in validateRegexs1)
                {
                    //获取人员姓名
                    var name = fillValue.Where(x => x.Key == item.SubValidate[0].WordFieldName || x.Key == item.SubValidate[0].WordFieldName + "#1").Select(x => x.Value).FirstOrDefault() ?? "";
                    // The position comes from the second sub-rule's field, looked up the same way
                    // as the name.
                    var position = fillValue.Where(x => x.Key == item.SubValidate[1].WordFieldName || x.Key == item.SubValidate[1].WordFieldName + "#1").Select(x => x.Value).FirstOrDefault() ?? "";
                    // The person count comes from 人员数量, which GetExcelData writes. A trailing 次 is
                    // removed, so 5次 becomes 5 before parsing.
                    var paramNumber = fillValue.Where(x => x.Key == "人员数量" || x.Key == "人员数量#1").Select(x => x.Value).FirstOrDefault() ?? "";
                    if (paramNumber.EndsWith("次"))
                    {
                        paramNumber = paramNumber.Remove(paramNumber.Length - 1);
                    }
                    // Empty names, ??? and "/" are skipped. Because && stops early, int.Parse runs
                    // only for real names, and for those paramNumber must be an integer string or
                    // Parse throws.
                    if (!string.IsNullOrEmpty(name) && name != "???" && name != "/" && int.Parse(paramNumber) > 0)
                    {
                        // Pairs the project entry of Type person whose Value equals the name with
                        // the entry of Type position whose Value equals the position. Either side
                        // is null when no entry matches. In this block each rule adds at most one
                        // pair.
                        post.Add(new KeyValuePair<ProjectNumberInfo, ProjectNumberInfo>((from obj in prjInfoTextVm.CurrentProjectInfo.ProjectInfoList
                                                                                         where obj.Value == name && obj.Type == "person"
                                                                                         select obj).FirstOrDefault(), (from obj in prjInfoTextVm.CurrentProjectInfo.ProjectInfoList
                                                                                                                        where obj.Value == position && obj.Type == "position"
                                                                                                                        select obj).FirstOrDefault()));
                    }

                    string text = "投标人拟任职务：";
                    LinkedList<string> linkedList = new LinkedList<string>();
                    // The sentence is built only when at least one pair has both sides resolved.
                    // The loop then takes the position Value of every pair in post.
                    if (post.Any((KeyValuePair<ProjectNumberInfo, ProjectNumberInfo> x) => x.Key != null && x.Value != null))
                    {
                        foreach (KeyValuePair<ProjectNumberInfo, ProjectNumberInfo> item2 in post)
                        {
                            linkedList.AddLast(item2.Value.Value);
                        }
                        // The sentence is written through Helper.AddOrUpdate twice, once keyed by
                        // context and once by the document path. Positions A and B give
                        // 投标人拟任职务：A、B等5人.
                        Helper.AddOrUpdate(context, item.SubValidate[2].WordFieldName, text + string.Join("、", linkedList) + "等5人");
                        Helper.AddOrUpdate(prjInfoTextVm.WordEditView.DocPath, item.SubValidate[2].WordFieldName, text + string.Join("、", linkedList) + "等5人");
                        // Photos are looked up by the joined position text and placed into the #1
                        // fields of this rule's sub-rules.
                        InsertRangeImg(item, prjInfoTextVm.GetAllImageFile(string.Join("、", linkedList)));

                    }
                    else
                    {
                        // When no pair is resolved, the sentence has no positions: 投标人拟任职务：等5人.
                        Helper.AddOrUpdate(context, item.SubValidate[2].WordFieldName, text + "" + "等5人");
                        Helper.AddOrUpdate(prjInfoTextVm.WordEditView.DocPath, item.SubValidate[2].WordFieldName, text + "" + "等5人");
                    }
                    linkedList = null;
                    // post is cleared for each rule, so each rule's sentence reflects only the
                    // pair found for that rule.
                    post.Clear();
                }
            }
            // The second form runs when the bracketed five-post form fails and the § template
            // matches. If a context matches both jianlin and execl, both blocks run.
            if (!new Regex("^投标人拟任职务：(\\w)+（(\\w)+）、(\\w)+（(\\w)+）、(\\w)+（(\\w)+）、(\\w)+（(\\w)+）、(\\w)+（(\\w)+）等5人").IsMatch(context) && execl.IsMatch(context))
            {
                var fillValue = GetFillValueVm.Value.OfType<KeyValuePair<string, string>>().ToList();
                var post = new List<KeyValuePair<ProjectNumberInfo, ProjectNumberInfo>>();
                foreach (var item in validateRegexs1)
                {
                    // Reads the same 人员数量 count with the trailing 次 removed. It must parse as an
                    // integer for the loop below.
                    var paramNumber = fillValue.Where(x => x.Key == "人员数量" || x.Key == "人员数量#1").Select(x => x.Value).FirstOrDefault() ?? "";
                    if (paramNumber.EndsWith("次"))
                    {
                        paramNumber = paramNumber.Remove(paramNumber.Length - 1);
                    }
                    // Walks numbered fields #1 to #N, with N taken from 人员数量. Unlike the first
                    // block, names and positions are read from prjInfoTextVm.ValidateInfo entries
                    // and not from the filled-value map.
                    for (int i = 0; i < int.Parse(paramNumber); i++)
                    {
                        // FirstOrDefault().Value requires the numbered entry to exist for this
                        // rule code. A missing entry makes the access throw
                        // NullReferenceException.
                        var name = prjInfoTextVm.ValidateInfo.Where(x => x.Code == item.SubValidate[0].Code).SelectMany(x => x.InputValidates).Where(x => x.WordFieldName == item.SubValidate[0].WordFieldName + "#" + (i + 1)).FirstOrDefault().Value;
                        var position = prjInfoTextVm.ValidateInfo.Where(x => x.Code == item.SubValidate[1].Code).SelectMany(x => x.InputValidates).Where(x => x.WordFieldName == item.SubValidate[1].WordFieldName + "#" + (i + 1)).FirstOrDefault().Value;
                        if (!string.IsNullOrEmpty(name) && name != "???" && name != "/" && int.Parse(paramNumber) > 0)
                        {
                            // Here a position entry matches any Type that contains "position",
                            // which is looser than the equality test in the first block.
                            post.Add(new KeyValuePair<ProjectNumberInfo, ProjectNumberInfo>((from obj in prjInfoTextVm.CurrentProjectInfo.ProjectInfoList
                                                                                             where obj.Value == name && obj.Type == "person"
                                                                                             select obj).FirstOrDefault(), (from obj in prjInfoTextVm.CurrentProjectInfo.ProjectInfoList
                                                                                                                            where obj.Value == position && obj.Type.Contains("position")
                                                                                                                            select obj).FirstOrDefault()));
                        }
                        else
                        {
                            // For a name that is missing, ??? or "/", any empty name or position
                            // value is set to ???. This marks the row as unfilled before the
                            // document update.
                            if (string.IsNullOrEmpty(prjInfoTextVm.ValidateInfo.Where(x => x.Code == item.SubValidate[0].Code).SelectMany(x => x.InputValidates).Where(x => x.WordFieldName == item.SubValidate[0].WordFieldName + "#" + (i + 1)).FirstOrDefault().Value))
                                prjInfoTextVm.ValidateInfo.Where(x => x.Code == item.SubValidate[0].Code).SelectMany(x => x.InputValidates).Where(x => x.WordFieldName == item.SubValidate[0].WordFieldName + "#" + (i + 1)).FirstOrDefault().Value = "???";
                            if (string.IsNullOrEmpty(prjInfoTextVm.ValidateInfo.Where(x => x.Code == item.SubValidate[1].Code).SelectMany(x => x.InputValidates).Where(x => x.WordFieldName == item.SubValidate[1].WordFieldName + "#" + (i + 1)).FirstOrDefault().Value))
                                prjInfoTextVm.ValidateInfo.Where(x => x.Code == item.SubValidate[1].Code).SelectMany(x => x.InputValidates).Where(x => x.WordFieldName == item.SubValidate[1].WordFieldName + "#" + (i + 1)).FirstOrDefault().Value = "???";
                            // Both fields are then pushed to the document by UpdateWordFieldText
                            // and Helper.AddOrUpdate, keyed by each entry's Context and carrying
                            // its current Value.
                            prjInfoTextVm.WordEditView.UpdateWordFieldText(prjInfoTextVm.WordEditView.DocPath, prjInfoTextVm.ValidateInfo.Where(x => x.Code == item.SubValidate[0].Code).SelectMany(x => x.InputValidates).Where(x => x.WordFieldName == item.SubValidate[0].WordFieldName + "#" + (i + 1)).FirstOrDefault().Context, prjInfoTextVm.ValidateInfo.Where(x => x.Code == item.SubValidate[0].Code).SelectMany(x => x.InputValidates).Where(x => x.WordFieldName == item.SubValidate[0].WordFieldName + "#" + (i + 1)).FirstOrDefault().Value);
                            prjInfoTextVm.WordEditView.UpdateWordFieldText(prjInfoTextVm.WordEditView.DocPath, prjInfoTextVm.ValidateInfo.Where(x => x.Code == item.SubValidate[1].Code).SelectMany(x => x.InputValidates).Where(x => x.WordFieldName == item.SubValidate[1].WordFieldName + "#" + (i + 1)).FirstOrDefault().Context, prjInfoTextVm.ValidateInfo.Where(x => x.Code == item.SubValidate[1].Code).SelectMany(x => x.InputValidates).Where(x => x.WordFieldName == item.SubValidate[1].WordFieldName + "#" + (i + 1)).FirstOrDefault().Value);
                            Helper.AddOrUpdate(prjInfoTextVm.WordEditView.DocPath, prjInfoTextVm.ValidateInfo.Where(x => x.Code == item.SubValidate[0].Code).SelectMany(x => x.InputValidates).Where(x => x.WordFieldName == item.SubValidate[0].WordFieldName + "#" + (i + 1)).FirstOrDefault().Context, prjInfoTextVm.ValidateInfo.Where(x => x.Code == item.SubValidate[0].Code).SelectMany(x => x.InputValidates).Where(x => x.WordFieldName == item.SubValidate[0].WordFieldName + "#" + (i + 1)).FirstOrDefault().Value);
                            Helper.AddOrUpdate(prjInfoTextVm.WordEditView.DocPath, prjInfoTextVm.ValidateInfo.Where(x => x.Code == item.SubValidate[1].Code).SelectMany(x => x.InputValidates).Where(x => x.WordFieldName == item.SubValidate[1].WordFieldName + "#" + (i + 1)).FirstOrDefault().Context, prjInfoTextVm.ValidateInfo.Where(x => x.Code == item.SubValidate[1].Code).SelectMany(x => x.InputValidates).Where(x => x.WordFieldName == item.SubValidate[1].WordFieldName + "#" + (i + 1)).FirstOrDefault().Value);
                            prjInfoTextVm.WordEditView.UpdateWordFieldText(prjInfoTextVm.WordEditView.DocPath, prjInfoTextVm.ValidateInfo.Where(x => x.Code == item.SubValidate[0].Code).SelectMany(x => x.InputValidates).Where(x => x.WordFieldName == item.SubValidate[0].WordFieldName + "#" + (i + 1)).FirstOrDefault().Context, prjInfoTextVm.ValidateInfo.Where(x => x.Code == item.SubValidate[0].Code).SelectMany(x => x.InputValidates).Where(x => x.WordFieldName == item.SubValidate[0].WordFieldName + "#" + (i + 1)).FirstOrDefault().Value);
                            prjInfoTextVm.WordEditView.UpdateWordFieldText(prjInfoTextVm.WordEditView.DocPath, prjInfoTextVm.ValidateInfo.Where(x => x.Code == item.SubValidate[1].Code).SelectMany(x => x.InputValidates).Where(x => x.WordFieldName == item.SubValidate[1].WordFieldName + "#" + (i + 1)).FirstOrDefault().Context, prjInfoTextVm.ValidateInfo.Where(x => x.Code == item.SubValidate[1].Code).SelectMany(x => x.InputValidates).Where(x => x.WordFieldName == item.SubValidate[1].WordFieldName + "#" + (i + 1)).FirstOrDefault().Value);
                        }

                    }
                    string text = "投标人拟任职务：";
                    LinkedList<string> linkedList = new LinkedList<string>();
                    // Builds the sentence the same way as the first block, but no photos are
                    // inserted here.
                    if (post.Any((KeyValuePair<ProjectNumberInfo, ProjectNumberInfo> x) => x.Key != null && x.Value != null))
                    {
                        foreach (KeyValuePair<ProjectNumberInfo, ProjectNumberInfo> item2 in post)
                        {
                            linkedList.AddLast(item2.Value.Value);
                        }
                        Helper.AddOrUpdate(context, item.SubValidate[2].WordFieldName, text + string.Join("、", linkedList) + "等5人");
                        Helper.AddOrUpdate(prjInfoTextVm.WordEditView.DocPath, item.SubValidate[2].WordFieldName, text + string.Join("、", linkedList) + "等5人");


                    }
                    else
                    {
                        // An empty position list again yields 投标人拟任职务：等5人 in both targets.
                        Helper.AddOrUpdate(context, item.SubValidate[2].WordFieldName, text + "" + "等5人");
                        Helper.AddOrUpdate(prjInfoTextVm.WordEditView.DocPath, item.SubValidate[2].WordFieldName, text + "" + "等5人");
                    }
                    linkedList = null;
                    post.Clear();
                }
            }
            #endregion
        }

        /// <summary>
        /// Writes photos into the #1 field of each sub-rule from allPic. The field is first reset
        /// to an empty value, then filled from one chosen allPic element. A comma-separated value
        /// adds each path in turn, and a single path is written directly. An empty value at index 0
        /// falls back to nophoto.jpg, or to a message when that file is missing. allPic needs at
        /// least one element, because index 0 is used when no key matches.
        /// </summary>
        void InsertRangeImg(ValidateInfo info, List<KeyValuePair<ProjectNumberInfo, string>> allPic)
        {
            foreach (var item in info.SubValidate)
            {
                // field is the #1 name of the sub-rule, which the allPic keys are compared
                // against.
                var field = item.WordFieldName + "#1";
                Helper.AddOrUpdate(prjInfoTextVm.WordEditView.DocPath, item.WordFieldName + "#1", "");
                var pos = 0;
                if (allPic.Any(x => x.Key.WordFieldName == field))
                {
                    // The element used is the one just before the match. A match at index 3 uses
                    // index 2. A match at 0 gives -1, and the next step turns that back into 0.
                    pos = allPic.IndexOf(allPic.Where(x => x.Key.WordFieldName == field).FirstOrDefault());
                    pos--;
                }
                // Maps -1 to 0. When no key matches at all, pos is still 0 from its start value.
                pos = pos == -1 ? 0 : pos;
                // Each comma-separated path is written in order through Helper.AddOrUpdate under
                // the same field name.
                if (allPic[pos].Value.Contains(","))
                {
                    foreach (var pic in allPic[pos].Value.Split(','))
                    {
                        Helper.AddOrUpdate(prjInfoTextVm.WordEditView.DocPath, item.WordFieldName + "#1", pic);
                    }
                }
                else if (!string.IsNullOrEmpty(allPic[pos].Value))
                {
                    Helper.AddOrUpdate(prjInfoTextVm.WordEditView.DocPath, item.WordFieldName + "#1", allPic[pos].Value);
                }
                else if (pos == 0)
                {
                    // Relative path under the working folder, used for the existence check. The
                    // path passed to Word prefixes Helper.ExecPath.
                    var filePath = Path.Combine("PhotoCache", prjInfoTextVm.CurrentProjectInfo.ValidateInfoPath, "Person", "nophoto.jpg");
                    if (File.Exists(filePath))
                    {
                        this.prjInfoTextVm.WordEditView.UpdateWordImgWithName(this.prjInfoTextVm.WordEditView.DocPath, item.WordFieldName + "#1", Path.Combine(Helper.ExecPath, filePath));
                    }
                    else
                    {
                        // When nophoto.jpg is missing, the field gets a text telling where to
                        // place the file under PhotoCache.
                        this.prjInfoTextVm.WordEditView.UpdateWordField(this.prjInfoTextVm.WordEditView.DocPath, item.WordFieldName + "#1", "没有找到文件" + "nophoto.jpg" + "重新下载文件，替换WordEditor.exe相对路径PhotoCache" + prjInfoTextVm.CurrentProjectInfo.ValidateInfoPath + "\\Person\\下的nophoto.jpg文件");
                    }
                }
            }
        }

        /// <summary>
        /// Places a png for each entry of the TaskBookInfoValidate table. Each file is named after
        /// the entry's Value and taken from the project's Person photo cache. When a file is
        /// missing, the field gets a message instead.
        /// </summary>
        public override void GetImgFieldCache(string excelValue)
        {
            try
            {
                if (prjInfoTextVm.CurrentProjectInfo.TableValidates == null)
                    return;
                // Only the table with Id TaskBookInfoValidate is handled. Without it the method
                // returns quietly.
                var tableValidates = prjInfoTextVm.CurrentProjectInfo.TableValidates.Where(x => x.Id == "TaskBookInfoValidate").FirstOrDefault();
                if (tableValidates == null)
                    return;

                // Only entries with a non-empty field name are processed.
                var GetSpecialNameHeadInTables = tableValidates.InputValidates.Where(x => x.WordFieldName != "" && x.WordFieldName.ToString() != null).ToList();
                if (GetSpecialNameHeadInTables.Count == 0)
                    return;
                // Each file is checked relative to the working folder and inserted by its absolute
                // path under Helper.ExecPath.
                foreach (var item in GetSpecialNameHeadInTables)
                {
                    var fielName = Path.Combine("PhotoCache", prjInfoTextVm.CurrentProjectInfo.ValidateInfoPath, "Person", item.Value + ".png");
                    if (File.Exists(fielName))
                    {
                        this.prjInfoTextVm.WordEditView.UpdateWordImgWithName(this.prjInfoTextVm.WordEditView.DocPath, item.WordFieldName, Path.Combine(Helper.ExecPath, fielName));
                    }
                    else
                    {
                        this.prjInfoTextVm.WordEditView.UpdateWordField(this.prjInfoTextVm.WordEditView.DocPath, item.WordFieldName, "没有找到文件" + item.Value + ".png" + "重新下载文件，替换WordEditor.exe相对路径PhotoCache" + prjInfoTextVm.CurrentProjectInfo.ValidateInfoPath + "\\Person\\下的" + item.Value + ".png文件");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception goes to HandlerEx.Handle and is not rethrown. An exception partway
                // through leaves the remaining entries without images.
                HandlerEx.Handle(ex);
            }
        }
        /// <summary>
        /// Reacts to a changed Excel cell, given by row and column. Only row 11, column 1 is
        /// handled. Its value is stored under the rule's field name and under 人员数量, which
        /// GetRulePhoto parses. It is also copied to H47 on the first worksheet.
        /// </summary>
        public override void GetExcelData(ValidateRegex validate, Dictionary<string, string> list, int rowIndex, int columnIndex, object value)
        {
            // Workbooks and Worksheets use 1-based indexes in Excel interop, so these are the
            // first workbook and the first worksheet.
            Microsoft.Office.Interop.Excel.Workbook activeWorkbook = xlAppValue.Workbooks[1];
            // The key is built as "row,column", so the cell at row 11, column 1 becomes "11,1".
            switch ($"{rowIndex},{columnIndex}")
            {
                // A null cell value is stored as null through value?.ToString().
                case "11,1":
                    Helper.AddOrUpdate(list, validate.WordFieldName, value?.ToString());
                    Helper.AddOrUpdate(list, "人员数量", value?.ToString());

                    ((Microsoft.Office.Interop.Excel.Worksheet)xlAppValue.Worksheets[1]).Range["H47"].Value = value;
                    activeWorkbook.RefreshAll();
                    break;
                default:
                    break;
            }
            activeWorkbook.RefreshAll();
        }

        /// <summary>
        /// Sets Context to code on every input entry, in every table, whose WordFieldName equals
        /// fieldRangeText. Matching entries in different tables all change.
        /// </summary>
        public override void GetFieldRangeText(string fieldRangeText, string code, List<DirectoryInfo> validateInfoPathDir)
        {
            try
            {
                if (prjInfoTextVm.CurrentProjectInfo.TableValidates == null)
                    return;
                foreach (var tableValidate in prjInfoTextVm.CurrentProjectInfo.TableValidates)
                {
                    if (tableValidate.InputValidates == null || tableValidate.InputValidates.Count <= 0)
                        continue;
                    foreach (var item in tableValidate.InputValidates)
                    {
                        // The match is an exact, case-sensitive string comparison.
                        if (fieldRangeText == item.WordFieldName)
                        {
                            item.Context = code;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HandlerEx.Handle(ex);
            }
        }

        /// <summary>
        /// 项目服务队伍单条线文本
        /// </summary>
        public override void ProjectTeamTextSigl(ValidateInfo validate, ProjectNumberInfo info, string key, string value)
        {
            // The photo subfolder comes from the first camera option of any tableRegex rule.
            // Without such an option, the method does nothing.
            var RegexPhotoPath = prjInfoTextVm.ValidateInfo.Where(x => x.Type == "tableRegex").SelectMany(x => x.SelectInfos).Where(x => x.Type == "camera").FirstOrDefault()?.Value;
            if (RegexPhotoPath == null) return;
            var cachePath = Path.Combine(Helper.ExecPath, "PhotoCache", prjInfoTextVm.CurrentProjectInfo.ValidateInfoPath, "Person", RegexPhotoPath);
            // Pictures are inserted through Word interop only for files other than .doc. A .doc
            // file gets nothing here, not even the field text.
            if (prjInfoTextVm.PrjFileInfo.FileType != ".doc")
            {
                // A missing png for value only posts a three-second notice. Insertion still goes
                // on for the options below.
                if (!File.Exists(Path.Combine(cachePath, value + ".png")))
                {
                    SnackMessage.EnqueueMessage(key + "照片在图片路径不存在", 3000);
                }
                // Opens the document at the editor's path through WordHelper7, so the bookmarks
                // below can be reached.
                Microsoft.Office.Interop.Word.Document MyDocument = WordHelper7.OpenDocument(prjInfoTextVm.WordEditView.DocPath);
                int count = 0;
                // Places one picture per option whose Type equals info.Type, at the bookmark named
                // after the option's field plus #1.
                foreach (var item in validate.SelectInfos.Where(x => x.Type == info.Type).ToArray())
                {
                    // Empty option values are counted, and that count drives the final warning.
                    // Missing files are skipped without being counted.
                    if (string.IsNullOrEmpty(item.Value))
                    {
                        count++;
                        continue;
                    }
                    var image = Path.Combine(cachePath, item.Value + ".png");
                    if (!File.Exists(image))
                    {
                        continue;
                    }
                    // The bookmark named field#1 must exist in the document for the range lookup
                    // to succeed.
                    Microsoft.Office.Interop.Word.Range range2 = MyDocument.Bookmarks.get_Item(item.WordFieldName + "#1").Range;
                    Microsoft.Office.Interop.Word.InlineShapes inlineShapes2 = range2.InlineShapes;
                    Microsoft.Office.Interop.Word.InlineShape shape2 = inlineShapes2.AddPicture(image, Missing.Value, Missing.Value, range2);
                    //有些客户电脑上可能没有设置宽和高，需要设置一下，不然图片插入后无法显示
                    if (shape2.Width > 71 || shape2.Height > 106)
                    {
                        // Reached when the picture is wider than 71 or taller than 106. Pictures
                        // taller than wide become 75 by 110, all others 110 by 75, so 80 by 120
                        // becomes 75 by 110.
                        if (shape2.Width < shape2.Height)
                        {
                            shape2.Width = 75;
                            shape2.Height = 110;
                            continue;
                        }
                        else
                        {
                            shape2.Width = 110;
                            shape2.Height = 75;
                            continue;
                        }
                    }
                    else
                    {
                        // Pictures within 71 by 106 are always set to 110 by 75, even when they
                        // are taller than wide.
                        shape2.Width = 110;
                        shape2.Height = 75;
                        continue;
                    }
                }
                // The warning with the full cache path appears only when every matching option had
                // an empty value. This includes the case where no option matches, because then
                // both counts are 0.
                if (count == validate.SelectInfos.Where(x => x.Type == info.Type).ToArray().Length)
                {
                    SnackMessage.EnqueueMessage(key + "照片在图片路径" + cachePath + "不存在", 3000);
                }
                // The text value is written under info's field name after the pictures.
                Helper.AddOrUpdate(prjInfoTextVm.WordEditView.DocPath, info.WordFieldName, value);
            }
        }
        /// <summary>
        /// 项目服务队伍多行线表格
        /// </summary>
        public override void ProjectTeamTableMn(ValidateInfo validate, ProjectNumberInfo info, string key, string value)
        {
            // Uses the same camera-folder lookup and .doc check as the single-line variant.
            var RegexPhotoPath = prjInfoTextVm.ValidateInfo.Where(x => x.Type == "tableRegex").SelectMany(x => x.SelectInfos).Where(x => x.Type == "camera").FirstOrDefault()?.Value;
            if (RegexPhotoPath == null) return;
            var cachePath = Path.Combine(Helper.ExecPath, "PhotoCache", prjInfoTextVm.CurrentProjectInfo.ValidateInfoPath, "Person", RegexPhotoPath);
            if (prjInfoTextVm.PrjFileInfo.FileType != ".doc")
            {
                if (!File.Exists(Path.Combine(cachePath, value + ".png")))
                {
                    SnackMessage.EnqueueMessage(key + "照片在图片路径不存在", 3000);
                }
                Microsoft.Office.Interop.Word.Document MyDocument = WordHelper7.OpenDocument(prjInfoTextVm.WordEditView.DocPath);
                foreach (var item in validate.SelectInfos.Where(x => x.Type == info.Type).ToArray())
                {
                    if (prjInfoTextVm.PrjFileInfo.FileType != ".doc")
                    {
                        // The bookmark range is read before the file check, so the bookmark must
                        // exist even for members without a photo.
                        Microsoft.Office.Interop.Word.Range range = MyDocument.Bookmarks.get_Item(item.WordFieldName + "#1").Range;
                        Microsoft.Office.Interop.Word.InlineShapes inlineShapes = range.InlineShapes;
                        // A member whose png is missing is skipped, so the others are still
                        // inserted.
                        if (!File.Exists(Path.Combine(cachePath, item.Value + ".png")))
                        {
                            continue;
                        }
                        // Every inserted picture is fixed at 90 by 120, whatever its own size.
                        // This differs from the orientation rule in the single-line variant.
                        Microsoft.Office.Interop.Word.InlineShape shape = inlineShapes.AddPicture(
                              Path.Combine(cachePath, item.Value + ".png"),
                             Missing.Value,
                             Missing.Value,
                            range);
                        //有些客户电脑上可能没有设置宽和高，需要设置一下，不然图片插入后无法显示
                        shape.Width = 90;
                        shape.Height = 120;
                    }
                    else
                    {
                        Helper.AddOrUpdate(prjInfoTextVm.WordEditView.DocPath, info.WordFieldName, value);
                    }
                }
                // After the pictures, the member text is recorded under info's field name.
                Helper.AddOrUpdate(prjInfoTextVm.WordEditView.DocPath, info.WordFieldName, value);
            }
        }

        /// <summary>
        /// 人员证书及资质一行列表
        /// </summary>
        public override void PersonPhotoList(ValidateInfo validate, ProjectNumberInfo info, string keyOne, string value, int m)
        {
            // Uses the same camera-folder lookup and .doc check as the other photo methods.
            // Insertion starts at the index given by m.
            var RegexPhotoPath = prjInfoTextVm.ValidateInfo.Where(x => x.Type == "tableRegex").SelectMany(x => x.SelectInfos).Where(x => x.Type == "camera").FirstOrDefault()?.Value;
            if (RegexPhotoPath == null) return;
            var cachePath = Path.Combine(Helper.ExecPath, "PhotoCache", prjInfoTextVm.CurrentProjectInfo.ValidateInfoPath, "Person", RegexPhotoPath);
            if (prjInfoTextVm.PrjFileInfo.FileType != ".doc")
            {
                if (!File.Exists(Path.Combine(cachePath, value + ".png")))
                {
                    SnackMessage.EnqueueMessage(keyOne + "照片在图片路径不存在", 3000);
                }
                Microsoft.Office.Interop.Word.Document MyDocument = WordHelper7.OpenDocument(prjInfoTextVm.WordEditView.DocPath);
                int count = 0;
                // pictureInfo holds the options of info.Type. When m is at or past their count,
                // the loop body never runs and no picture is inserted.
                var pictureInfo = validate.SelectInfos.Where(x => x.Type == info.Type).ToArray();
                // Starts at row m. The inner loop goes over every picture once, and the outer
                // loop stops after that single pass.
                for (int i = m; i < pictureInfo.Length; i++)
                {
                    // Walks every option once, starting from the first option, whatever m is.
                    foreach (var item in pictureInfo)
                    {
                        // An empty value moves i forward unless i is already the last index.
                        // Processing then goes on with a path built from that empty value.
                        if (string.IsNullOrEmpty(item.Value))
                        {
                            if (i == pictureInfo.Length - 1)
                                continue;
                            i++;
                        }
                        var image = Path.Combine(cachePath, item.Value + ".png");

                        // A missing file skips the option, and the rest are still tried.
                        if (!File.Exists(image))
                        {
                            continue;
                        }
                        Microsoft.Office.Interop.Word.Range range2 = MyDocument.Bookmarks.get_Item(item.WordFieldName + "#1").Range;
                        Microsoft.Office.Interop.Word.InlineShapes inlineShapes2 = range2.InlineShapes;
                        Microsoft.Office.Interop.Word.InlineShape shape2 = inlineShapes2.AddPicture(image, Missing.Value, Missing.Value, range2);
                        //有些客户电脑上可能没有设置宽和高，需要设置一下，不然图片插入后无法显示
                        if (shape2.Width > 71 || shape2.Height > 106)
                        {
                            if (shape2.Width < shape2.Height)
                            {
                                shape2.Width = 75;
                                shape2.Height = 110;
                                continue;
                            }
                            else
                            {
                                shape2.Width = 110;
                                shape2.Height = 75;
                                continue;
                            }
                        }
                        else
                        {
                            shape2.Width = 110;
                            shape2.Height = 75;
                            continue;
                        }
                    }
                    break;
                }
                // count is not changed in this method, so this message appears only when no option
                // matches info.Type.
                if (count == validate.SelectInfos.Where(x => x.Type == info.Type).ToArray().Length)
                {
                    SnackMessage.EnqueueMessage(keyOne + "照片在图片路径" + cachePath + "不存在", 3000);
                }
                // The text value is written under info's field name.
                Helper.AddOrUpdate(prjInfoTextVm.WordEditView.DocPath, info.WordFieldName, value);
            }
        }
        /// <summary>
        /// 拟投入机械设备
        /// </summary>
        public override void ProjectEquipment(ValidateInfo validate, ProjectSpecializedInfo v, string keyText, string value, int count)
        {
            // Works like ProjectTeamTextSigl, but goes over sub-rules (SubValidate) whose Type is
            // non-null and equal to v.Type. The text is written under v's field name plus #count.
            var RegexPhotoPath = prjInfoTextVm.ValidateInfo.Where(x => x.Type == "tableRegex").SelectMany(x => x.SelectInfos).Where(x => x.Type == "camera").FirstOrDefault()?.Value;
            if (RegexPhotoPath == null) return;
            var cachePath = Path.Combine(Helper.ExecPath, "PhotoCache", prjInfoTextVm.CurrentProjectInfo.ValidateInfoPath, "Person", RegexPhotoPath);
            if (prjInfoTextVm.PrjFileInfo.FileType != ".doc")
            {
                if (!File.Exists(Path.Combine(cachePath, value + ".png")))
                {
                    SnackMessage.EnqueueMessage(keyText + "照片在图片路径不存在", 3000);
                }
                Microsoft.Office.Interop.Word.Document MyDocument = WordHelper7.OpenDocument(prjInfoTextVm.WordEditView.DocPath);
                int amount = 0;
                // Each sub-rule with a value gets its png placed at its #1 bookmark and resized by
                // the same orientation rule.
                foreach (var item in validate.SubValidate.Where(x => x.Type != null && x.Type == v.Type).ToArray())
                {
                    // Empty sub-rule values are counted in amount for the warning below.
                    if (string.IsNullOrEmpty(item.Value))
                    {
                        amount++;
                        continue;
                    }
                    var image = Path.Combine(cachePath, item.Value + ".png");
                    if (!File.Exists(image))
                    {
                        continue;
                    }
                    Microsoft.Office.Interop.Word.Range range2 = MyDocument.Bookmarks.get_Item(item.WordFieldName + "#1").Range;
                    Microsoft.Office.Interop.Word.InlineShapes inlineShapes2 = range2.InlineShapes;
                    Microsoft.Office.Interop.Word.InlineShape shape2 = inlineShapes2.AddPicture(image, Missing.Value, Missing.Value, range2);
                    //有些客户电脑上可能没有设置宽和高，需要设置一下，不然图片插入后无法显示
                    if (shape2.Width > 71 || shape2.Height > 106)
                    {
                        if (shape2.Width < shape2.Height)
                        {
                            shape2.Width = 75;
                            shape2.Height = 110;
                            continue;
                        }
                        else
                        {
                            shape2.Width = 110;
                            shape2.Height = 75;
                            continue;
                        }
                    }
                    else
                    {
                        shape2.Width = 110;
                        shape2.Height = 75;
                        continue;
                    }
                }
                // The full-path warning shows when all matching sub-rules were empty, or when none
                // matched.
                if (amount == validate.SubValidate.Where(x => x.Type != null && x.Type == v.Type).ToArray().Length)
                {
                    SnackMessage.EnqueueMessage(keyText + "照片在图片路径" + cachePath + "不存在", 3000);
                }
                // count selects the numbered field, so count 2 writes to name#2.
                Helper.AddOrUpdate(prjInfoTextVm.WordEditView.DocPath, v.WordFieldName + "#" + count, value);
            }
        }
        /// <summary>
        /// 投标文档中表格图片插入合同和预算
        /// </summary>
        public override void TenderTableContractSysPhoto(ValidateInfo info, ProjectNumberInfo number)
        {
            // Only rules with a TableColumn are handled. The entries come from the table whose Id
            // equals TableIdVm.Value.
            if (!string.IsNullOrEmpty(info.TableColumn))
            {
                // A missing TableValidates list or table gives null through the ?. chain, and the
                // method returns.
                var inputValidate = prjInfoTextVm.CurrentProjectInfo.TableValidates?.Where(x => x.Id == TableIdVm.Value).FirstOrDefault()?.InputValidates;
                if (inputValidate == null)
                {
                    return;
                }
                foreach (var item in info.SubValidate)
                {
                    // The first option's Value decides what happens. Null clears the field text.
                    // Otherwise the image is inserted or cleared. SelectInfos must be non-empty
                    // here.
                    if (item.SelectInfos.FirstOrDefault().Value != null)
                    {
                        var tableValidate = prjInfoTextVm.ValidateInfo.Where(x => x.Code == item.Code).SelectMany(x => x.InputValidates).Where(x => x.WordFieldName == item.WordFieldName + "#" + 1).FirstOrDefault();
                        if (tableValidate == null) continue;
                        // The file name comes from the entry's Context, or from the first option's
                        // field name when Context is empty. Context X gives X图.png.
                        string insterContext = !string.IsNullOrEmpty(tableValidate.Context) ? tableValidate.Context : item.SelectInfos.FirstOrDefault().WordFieldName;
                        string fileName = insterContext + "图.png";
                        string filePath = Path.Combine(Helper.ExecPath, "PhotoCache", prjInfoTextVm.CurrentProjectInfo.ValidateInfoPath, "Person", fileName);
                        var image = Path.Combine(filePath);
                        // When the png is missing, its expected path is still cached under the
                        // entry's field name, and the file name text goes into the document field.
                        if (!File.Exists(image))
                        {
                            this.prjInfoTextVm.Cache.Set(tableValidate.WordFieldName, image);
                            Helper.AddOrUpdate(this.prjInfoTextVm.WordEditView.DocPath, item.WordFieldName + "#1", fileName);
                            continue;
                        }
                        else
                        {
                            // The option value must parse as an integer. A value above 0 inserts
                            // the image.
                            if (int.Parse(item.SelectInfos.FirstOrDefault().Value) > 0)
                            {
                                this.prjInfoTextVm.WordEditView.UpdateWordImgWithName(this.prjInfoTextVm.WordEditView.DocPath, item.WordFieldName + "#1", image);

                                this.prjInfoTextVm.Cache.Set(tableValidate.WordFieldName, image);

                            }
                            else
                            {
                                // A value of 0 or less passes 执行清除 to UpdateWordImgWithName. The
                                // path is cached the same way as for an inserted image.
                                this.prjInfoTextVm.WordEditView.UpdateWordImgWithName(this.prjInfoTextVm.WordEditView.DocPath, item.WordFieldName + "#1", image, "执行清除");

                                this.prjInfoTextVm.Cache.Set(tableValidate.WordFieldName, image);
                            }
                        }

                    }
                    else
                    {
                        // A null first-option value empties the #1 field.
                        this.prjInfoTextVm.WordEditView.UpdateWordField(this.prjInfoTextVm.WordEditView.DocPath, item.WordFieldName + "#1", "");
                    }
                }
            }
        }

        /// <summary>
        /// Handles a date entered for rule v. It caches the raw value, runs the rule's commands,
        /// writes the formatted date into the current field, and records both forms.
        /// </summary>
        public override void WriteWordNotity(string attrUrl, ValidateInfo v, ControlViewType index)
        {
            // Stores the raw value under the rule's field name, replacing any earlier value.
            WordValueCacheVm.Value.AddOrUpdate(v.WordFieldName, attrUrl, delegate (string existingKey, string curValue)
            {
                return attrUrl;
            });
            if (!string.IsNullOrEmpty(v.CommandName))
            {
                foreach (var name in v.CommandName.Split('|'))
                {
                    string commandName = name;
                    // Each command part is queued through prjInfoTextVm.BeginInvoke and invoked
                    // with attrUrl and false as arguments.
                    prjInfoTextVm.BeginInvoke(delegate
                    {
                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, commandName, null, null, null, new object[] { attrUrl, false });
                    });
                }
            }
            // Starts from the cached empty-value text for the field. A non-empty input replaces it
            // with the formatted date.
            string wordValue = WordEmptyValueCacheVm.Value.GetValueOrDefault(v.WordFieldName);
            if (!string.IsNullOrEmpty(attrUrl))
            {
                // Type formatDateYyyyMMddCNNotZero keeps the day in the output. Any other type
                // formats only year and month, with 年 and 月.
                if (v.Type == "formatDateYyyyMMddCNNotZero")
                {
                    wordValue = Helper.ToDateTime(attrUrl).ToString("yyyy年MM月dd日");
                }
                else
                {
                    wordValue = Helper.ToDateTime(attrUrl).ToString("yyyy年MM月");
                }
            }
            // For non-.doc files, this class's CurrentWordField is updated with v.Fill. For .doc
            // files, prjInfoTextVm.CurrentWordField is updated by file info, and only when it has
            // a name.
            if (prjInfoTextVm.PrjFileInfo.FileType != ".doc")
            {
                prjInfoTextVm.WordEditView.UpdateWordFieldText(prjInfoTextVm.WordEditView.DocPath, CurrentWordField?.WordFieldName, wordValue, v.Fill);
            }
            else
            {
                // Without a current field name, a .doc document gets no text update.
                if (!string.IsNullOrEmpty(prjInfoTextVm.CurrentWordField?.WordFieldName))
                {
                    prjInfoTextVm.WordEditView.UpdateWordFieldText(prjInfoTextVm.PrjFileInfo, prjInfoTextVm.CurrentWordField?.WordFieldName, wordValue);
                }
            }
            // Formatted fields are rewritten only when a formatted-info name is set.
            if (!string.IsNullOrWhiteSpace(prjInfoTextVm.CurrentFormattedInfoName))
            {
                prjInfoTextVm.WritWordFormattedField(prjInfoTextVm.WordEditView.DocPath);
            }
            // Caches the formatted text under the current field name, replacing any earlier value.
            WordValueCacheVm.Value.AddOrUpdate(prjInfoTextVm.CurrentWordField?.WordFieldName, wordValue, delegate (string existingKey, string curValue)
            {
                return wordValue;
            });
            // The temp cache keeps the raw value keyed by rule code and the formatted value keyed
            // by field name.
            WordTempCahceVm.Value.Set(v.Code, attrUrl);
            WordTempCahceVm.Value.Set(prjInfoTextVm.CurrentWordField?.WordFieldName, wordValue);
            prjInfoTextVm.ControlOfViewShow(prjInfoTextVm.CurrentWordField?.WordFieldName, prjInfoTextVm.TabItem);
        }
        public override void WriteWordNotity(ProjectNumberInfo info, ValidateInfo v)
        {
            // newList collects the field values written together in one document update below.
            Dictionary<string, string> newList = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(v.CommandName))
            {
                foreach (string name in v.CommandName.Split('|'))
                {
                    // Each command part runs directly, with the entry's Id and true as arguments.
                    Caliburn.Micro.Action.Invoke(prjInfoTextVm, name, null, null, null, new object[] { info.Id, true });
                }
                // CommandInfoChanged receives newList before anything has been added to it.
                CommandInfoChanged(prjInfoTextVm.PrjFileInfo, v.WordFieldName, newList);
            }
            // A blank value falls back to the empty-value text cached for the entry's field name.
            string wordValue = string.IsNullOrWhiteSpace(info.Value) ? FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
            // Looks for a project entry named FieldRangeTextName#1. When it exists, its value is
            // written and cached alongside the main field in the same update.
            FileVerification.Model.ProjectNumberInfo exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault((FileVerification.Model.ProjectNumberInfo x) => x.WordFieldName == (FieldRangeTextName + "#1"));
            if (exInfo != null)
            {
                Helper.AddOrUpdate(newList, FieldRangeTextName, wordValue);
                FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTextFieldValueCache.AddOrUpdate(FieldRangeTextName, wordValue, (string existingKey, string curValue) => wordValue);
                Helper.AddOrUpdate(newList, exInfo.WordFieldName, exInfo.Value);
                FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (string existingKey, string curValue) => exInfo.Value);
                prjInfoTextVm.WordEditView.UpdateWordFieldText(prjInfoTextVm.PrjFileInfo, newList);
            }
            else
            {
                // Without that entry, only the main field is written, and it is cached after the
                // document update.
                Helper.AddOrUpdate(newList, FieldRangeTextName, wordValue);
                prjInfoTextVm.WordEditView.UpdateWordFieldText(prjInfoTextVm.PrjFileInfo, newList);
                FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTextFieldValueCache.AddOrUpdate(FieldRangeTextName, wordValue, (string existingKey, string curValue) => wordValue);
            }
            // Refreshes the view control for the current field range.
            ControlOfViewShow(FieldRangeTextName, TabItemVm.Value);
        }
        public override void WriteWordNotity(string v, IDictionary<string, string> newList)
        {
            // Passes all field values in one update for the current project file.
            prjInfoTextVm.WordEditView.UpdateWordFieldText(prjInfoTextVm.PrjFileInfo, newList);
        }
        /// <summary>
        /// 采用多层（文本-文本）
        /// </summary>
        public override void GetMoreOneOrNoataValue(ValidateInfo v, ProjectNumberInfo i, string keyText)
        {
            // content stays empty unless a value is present.
            string content = "";
            if (!string.IsNullOrEmpty(i.Value))
            {
                // Uses the same date formatting as WriteWordNotity. Only this path caches the
                // written text.
                if (v.Type == "formatDateYyyyMMddCNNotZero")
                {
                    content = Helper.ToDateTime(i.Value).ToString("yyyy年MM月dd日");
                }
                else
                {
                    content = Helper.ToDateTime(i.Value).ToString("yyyy年MM月");
                }
                FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTextFieldValueCache.AddOrUpdate(FieldRangeTextName, content, (string existingKey, string curValue) => content);
                wordEditView.UpdateWordFieldText(prjInfoTextVm.PrjFileInfo, FieldRangeTextName, content);
            }
            else
            {
                // An empty value writes 招标文件中的<rule name>没有填写 and caches nothing.
                var newList = new Dictionary<string, string>();
                Helper.AddOrUpdate(newList, FieldRangeTextName, "招标文件中的" + v.Name + "没有填写");
                wordEditView.UpdateWordFieldText(prjInfoTextVm.PrjFileInfo, newList);
            }
            // The extra true argument to ControlOfViewShow is passed only from this method.
            ControlOfViewShow(i.WordFieldName, TabItemVm.Value, true);
        }
        /// <summary>
        /// 查找的信息判断查找下个字段内容,采用多层（文本-图片-图片）
        /// </summary>
        public override void GetObjectValue(ValidateInfo v, ProjectNumberInfo i, ProjectNumberInfo exInfo)
        {
            // newList holds the main field and, when present, the related field, for one document
            // update.
            Dictionary<string, string> newList = new Dictionary<string, string>();
            string wordValue = string.IsNullOrEmpty(i.Value) ? FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
            using (EntityAccessor<ProjectNumberInfo, FileVerification.Business.Reposity.ProjectNumberInfoRepository> entityAccessor1 = new EntityAccessor<ProjectNumberInfo, FileVerification.Business.Reposity.ProjectNumberInfoRepository>())
            {
                // For AuditType EditOrNewContent, the text is rebuilt from the stored entry whose
                // Id equals LinkID, corrected with AuditDescription. Such a linked entry must
                // exist. The accessor is disposed when the using block ends.
                wordValue = (i.AuditType == "EditOrNewContent") ? Helper.RectifyContent((from p in entityAccessor1.FindAll() where p.Id == i.LinkID select p).FirstOrDefault().Value, i.AuditDescription, null, null) : wordValue;
            }
            Helper.AddOrUpdate(newList, FieldRangeTextName, wordValue);
            // With a related entry, both fields are cached and written together.
            if (exInfo != null)
            {
                FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTextFieldValueCache.AddOrUpdate(FieldRangeTextName, wordValue, (string existingKey, string curValue) => wordValue);
                Helper.AddOrUpdate(newList, exInfo.WordFieldName, exInfo.Value);
                FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (string existingKey, string curValue) => exInfo.Value);
                wordEditView.UpdateWordFieldText(prjInfoTextVm.PrjFileInfo, newList);
            }
            else
            {
                // Without one, only the main field is written, and it is cached after the update.
                Helper.AddOrUpdate(newList, FieldRangeTextName, wordValue);
                wordEditView.UpdateWordFieldText(prjInfoTextVm.PrjFileInfo, newList);
                FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTextFieldValueCache.AddOrUpdate(FieldRangeTextName, wordValue, (string existingKey, string curValue) => wordValue);
            }
            ControlOfViewShow(i.WordFieldName, TabItemVm.Value);
        }
        /// <summary>
        /// 忽略空值
        /// </summary>
        public override void GetIgnoreNullValue(ValidateInfo v, ProjectNumberInfo i)
        {
            // A blank value falls back to the cached empty-value text for the entry's field.
            string wordValue = string.IsNullOrWhiteSpace(i.Value) ? FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
            prjInfoTextVm.WordEditView.UpdateWordFieldText(prjInfoTextVm.PrjFileInfo, FieldRangeTextName, wordValue);
            FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTextFieldValueCache.AddOrUpdate(FieldRangeTextName, wordValue, (string existingKey, string curValue) => wordValue);
            ControlOfViewShow(i.WordFieldName, TabItemVm.Value);
            // Formatted fields are rewritten only for rule codes whose CheckAffectWordFormattedTxt
            // result is non-blank.
            if (!string.IsNullOrWhiteSpace(v.Code.CheckAffectWordFormattedTxt()))
            {
                prjInfoTextVm.WritWordFormattedField(prjInfoTextVm.WordEditView.DocPath);
            }
            // When the verify list has performancesData#4, the raw value, not the fallback, is
            // also written to that field.
            if (prjInfoTextVm.CurrentProjectInfo.VerifyProjectInfoNumberInfo.Any((FileVerification.Model.ProjectNumberInfo x) => x.WordFieldName == "performancesData#4"))
            {
                prjInfoTextVm.WordEditView.UpdateWordFieldText(prjInfoTextVm.WordEditView.DocPath, "performancesData#4", i.Value);
            }
        }
        /// <summary>
        /// 获取选中值，找到下一个要填写的字段
        /// </summary>
        public override void GetSelectedValue(ValidateInfo v, ProjectNumberInfo i, Func<SelectInfo, bool> predicate, string text)
        {
            // Finds the option whose field name equals the picked value. selectValue is null
            // when nothing matches.
            SelectInfo selectValue = v.SelectInfos.Where(selectHelper.GetSelect(v.Type)).FirstOrDefault((SelectInfo x) => x.WordFieldName == i.Value);
            // When selectValue is null, null text is written and cached.
            wordEditView.UpdateWordFieldText(prjInfoTextVm.PrjFileInfo, FieldRangeTextName, selectValue?.Text);
            FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTextFieldValueCache.AddOrUpdate(FieldRangeTextName, selectValue?.Text, (string existingKey, string curValue) => selectValue?.Text);
            ControlOfViewShow(i.WordFieldName, TabItemVm.Value);
            // Runs each command part of the selected option, with null and false as arguments.
            if (!string.IsNullOrEmpty(selectValue?.CommandName))
            {
                selectValue.CommandName.Split('|').ToList().ForEach(delegate (string x)
                {
                    Caliburn.Micro.Action.Invoke(prjInfoTextVm, x, null, null, null, new object[] { null, false });
                });
            }
            // Stores the option's field name under <Type>Value and its Value under
            // <Type>ValueData. Type is taken from the entity rule with the same Id.
            ValidateInfo validateInfo = prjInfoTextVm.EntityValidateInfos.FirstOrDefault((ValidateInfo t) => t.Id == v.Id);
            if (validateInfo != null)
            {
                string type = validateInfo.Type + "Value";
                WordValueCacheVm.Value.AddOrUpdate(type, selectValue?.WordFieldName, (string existingKey, string curValue) => selectValue?.WordFieldName);
                WordValueCacheVm.Value.AddOrUpdate(type + "Data", selectValue?.Value, (string existingKey, string curValue) => selectValue?.Value);
            }
            IValidateInfoVmService currentTreeView = prjInfoTextVm.CurrentTreeView;
            // The project-type marks are applied only when no tree view is current or its BussType
            // is not Default.
            if (currentTreeView == null || currentTreeView.BussType != "Default")
            {
                ValidateInfo validateInfo2 = prjInfoTextVm.ValidateInfo.FirstOrDefault((ValidateInfo t) => t.Type == "info");
                if (validateInfo2 != null)
                {
                    // Compares the info rule's 项目类型 option Value with the selected text. Both that
                    // option and selectValue must be non-null here.
                    if (validateInfo2.SelectInfos.Where((SelectInfo x) => x.WordFieldName == "项目类型").FirstOrDefault().Value == selectValue.Text)
                    {
                        prjInfoTextVm.WordEditView.UpdateWordFieldText(prjInfoTextVm.PrjFileInfo, "projectType", "是");
                        FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTextFieldValueCache.AddOrUpdate("projectType", "是", (string existingKey, string curValue) => "是");
                        ControlOfViewShow("projectType", TabItemVm.Value);
                    }
                    // Exactly one of the three classification fields gets 是 and the other two get
                    // □. Electric power is checked first, then physics.
                    if (validateInfo2.SelectInfos.Where((SelectInfo x) => x.WordFieldName == "工程类别(新） (电力)").FirstOrDefault().Value == selectValue.Text)
                    {
                        prjInfoTextVm.WordEditView.UpdateWordFieldText(prjInfoTextVm.PrjFileInfo, "projectClassificationNewelectricPower", "是");
                        FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTextFieldValueCache.AddOrUpdate("projectClassificationNewelectricPower", "是", (string existingKey, string curValue) => "是");
                        ControlOfViewShow("projectClassificationNewelectricPower", TabItemVm.Value);
                        prjInfoTextVm.WordEditView.UpdateWordFieldText(prjInfoTextVm.PrjFileInfo, "projectClassificationNewPhysics", "□");
                        FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTextFieldValueCache.AddOrUpdate("projectClassificationNewPhysics", "□", (string existingKey, string curValue) => "□");
                        ControlOfViewShow("projectClassificationNewPhysics", TabItemVm.Value);
                        prjInfoTextVm.WordEditView.UpdateWordFieldText(prjInfoTextVm.PrjFileInfo, "projectClassificationNewDetxle", "□");
                        FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTextFieldValueCache.AddOrUpdate("projectClassificationNewDetxle", "□", (string existingKey, string curValue) => "□");
                        ControlOfViewShow("projectClassificationNewDetxle", TabItemVm.Value);
                    }
                    else if (validateInfo2.SelectInfos.Where((SelectInfo x) => x.WordFieldName == "工程类别(新） (物理)").FirstOrDefault().Value == selectValue.Text)
                    {
                        // The physics match marks projectClassificationNewPhysics with 是 and
                        // unchecks the other two.
                        prjInfoTextVm.WordEditView.UpdateWordFieldText(prjInfoTextVm.PrjFileInfo, "projectClassificationNewelectricPower", "□");
                        FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTextFieldValueCache.AddOrUpdate("projectClassificationNewelectricPower", "□", (string existingKey, string curValue) => "□");
                        ControlOfViewShow("projectClassificationNewelectricPower", TabItemVm.Value);
                        prjInfoTextVm.WordEditView.UpdateWordFieldText(prjInfoTextVm.PrjFileInfo, "projectClassificationNewPhysics", "是");
                        FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTextFieldValueCache.AddOrUpdate("projectClassificationNewPhysics", "是", (string existingKey, string curValue) => "是");
                        ControlOfViewShow("projectClassificationNewPhysics", TabItemVm.Value);
                        prjInfoTextVm.WordEditView.UpdateWordFieldText(prjInfoTextVm.PrjFileInfo, "projectClassificationNewDetxle", "□");
                        FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTextFieldValueCache.AddOrUpdate("projectClassificationNewDetxle", "□", (string existingKey, string curValue) => "□");
                        ControlOfViewShow("projectClassificationNewDetxle", TabItemVm.Value);
                    }
                    else
                    {
                        // This branch is reached when the text matches neither the electric nor
                        // the physics option.
                        if (!(validateInfo2.SelectInfos.Where((SelectInfo x) => x.WordFieldName == "工程类别(新） (电力)").FirstOrDefault().Value != selectValue.Text) && !(validateInfo2.SelectInfos.Where((SelectInfo x) => x.WordFieldName == "工程类别(新） (物理)").FirstOrDefault().Value != selectValue.Text))
                        {
                            return;
                        }
                        // The remaining case marks projectClassificationNewDetxle with 是 and
                        // unchecks the other two.
                        prjInfoTextVm.WordEditView.UpdateWordFieldText(prjInfoTextVm.PrjFileInfo, "projectClassificationNewelectricPower", "□");
                        FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTextFieldValueCache.AddOrUpdate("projectClassificationNewelectricPower", "□", (string existingKey, string curValue) => "□");
                        ControlOfViewShow("projectClassificationNewelectricPower", TabItemVm.Value);
                        prjInfoTextVm.WordEditView.UpdateWordFieldText(prjInfoTextVm.PrjFileInfo, "projectClassificationNewPhysics", "□");
                        FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTextFieldValueCache.AddOrUpdate("projectClassificationNewPhysics", "□", (string existingKey, string curValue) => "□");
                        ControlOfViewShow("projectClassificationNewPhysics", TabItemVm.Value);
                        prjInfoTextVm.WordEditView.UpdateWordFieldText(prjInfoTextVm.PrjFileInfo, "projectClassificationNewDetxle", "是");
                        FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTextFieldValueCache.AddOrUpdate("projectClassificationNewDetxle", "是", (string existingKey, string curValue) => "是");
                        ControlOfViewShow("projectClassificationNewDetxle", TabItemVm.Value);
                    }
                }
            }
        }
    }
}
