/*
 * Fills the shared static caches that a Word template is later filled from, using one bidder
 * file's project fields and its authorizer table. Each project field produces a text value under
 * its Word field name, Code or Name, plus optional checkbox keys and an empty-value placeholder.
 * The authorizer table then adds bidder identity fields and consortium member text. The text and
 * checkbox caches are cleared on each call. WordTextFieldEmptyValueCache is not cleared, so its
 * placeholders build up across calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using FileVerification.Common;
using FileVerification.Business.Interface;
using FileVerification.Model;
using ClientDLL;
using Caliburn.Micro;
using System.Collections.Concurrent;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.Bid.ViewModel;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.Bid.ViewModel.Areas.JaltaLin.VmBuss
{
  public partial class WordEditVmBuss_JaltaLin : WordeEditVmBussBase
  {

    public WordEditVmBuss_JaltaLin(IWindowManager windowManager, IMessageBoxService messageBoxService)
      : base(windowManager, messageBoxService)
    {

    }
    /// <summary>
    /// Because the update delegates below return the existing value, most AddOrUpdate calls act as
    /// add-if-missing. A key written earlier in the method keeps its value. Only the default-value
    /// branch overwrites.
    /// </summary>
    public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
    {
      StaticObj.WordTextFieldValueCache.Clear();
      StaticObj.WordCheckBoxValueCache.Clear();

      IList<ProjectNumberInfo> prjs = null;
      // A null ids list takes every project field. Otherwise ids are matched against each field's
      // Id in string form, and unknown ids are ignored.
      if (ids == null)
      {
        prjs = prjFileInfo.ProjectInfoList;
      }
      else
      {
        prjs = prjFileInfo.ProjectInfoList.Where(p => ids.Contains(p.Id.ToString())).ToList();
      }
      foreach (var info in prjs)
      {
        // This skip only fires when an earlier field stored its value under a key equal to this
        // field's Name. Fields keyed by WordFieldName or Code are not caught by it.
        if (StaticObj.WordTextFieldValueCache.ContainsKey(info.Name)) continue;

        // Only the first validation rule linked to the field is used. A field with no rule adds
        // nothing to any cache.
        var validateInfo = prjFileInfo.ValidateList.FirstOrDefault(p => p.ProjectInfoId == info.Id);
        if (validateInfo != null)
        {

          if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
          {
            // The update delegate's second parameter is the existing value, so a placeholder
            // already stored for this field name is kept.
            StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, "[" + validateInfo.Name + "为空]", (value, key) =>
            {
              return key;
            });
          }

          // The checkbox key joins the field name and the field's own value with "_", so each
          // distinct value gets its own key.
          if (validateInfo.IsCheckBox == "是" && !string.IsNullOrEmpty(validateInfo.WordFieldName))
          {
            StaticObj.WordCheckBoxValueCache.TryAdd(validateInfo.WordFieldName + "_" + info.Value, info.Value);
          }


          if (validateInfo.Type == "选择" && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
          {
            var selectInfo = prjFileInfo.SelectList.Where(p => p.ProjectInfoId == info.Id).FirstOrDefault();

            if (selectInfo != null)
            foreach (var option in selectInfo.OptionList)
            {
              string myKey = validateInfo.WordFieldName + "_" + option.Value;
              if (!string.IsNullOrEmpty(info.Value))
              {
                // The stored value is split on commas and compared with either option.Value or
                // option.Idx. For example, with a value of "1,3", a CheckBoxValueMember other than
                // "Value", and options of Idx 1, 2 and 3 with values A, B and C, the keys F_A and
                // F_C are added.
                if (info.Value.Split(',').Contains(validateInfo.CheckBoxValueMember == "Value" ? option.Value : option.Idx.ToString()))
                {
                  StaticObj.WordCheckBoxValueCache.TryAdd(myKey, option.Value);
                }
              }

            }
          }


          string value_ = info.Value;

          // The type name is compared without regard to case. A value that fails to parse falls
          // through unchanged, and so does any other type.
          if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(info.Value) && System.DateTime.TryParse(info.Value, out System.DateTime myDate))
          {
            value_ = myDate.ToString("yyyy年MM月dd日");
          }
          else if (validateInfo.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(info.Value) && System.DateTime.TryParse(info.Value, out System.DateTime myDateTime))
          {
            value_ = myDateTime.ToString("yyyy-MM-dd HH:mm:ss");
          }
          else if (validateInfo.Type.ToLower() == "time" && !string.IsNullOrEmpty(info.Value) && System.DateTime.TryParse(info.Value, out System.DateTime myTime))
          {
            value_ = myTime.ToString("HH:mm:ss");
          }

          // The key here follows the same choice as the default-value branch below: WordFieldName,
          // else Code, else Name. TryAdd keeps the first value stored under a key.
          if (string.IsNullOrEmpty(validateInfo.WordFieldName))
          {
            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code != null ? validateInfo.Code : info.Name, value_);
          }
          else
          {
            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, value_);
          }

          // This is the only update that overwrites. DefaultValue replaces the formatted value
          // even when the field already had one.
          if (validateInfo.IsInitValueByDefaultValue)
          {
            StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName, validateInfo.DefaultValue, (key, value) =>
            {
              return validateInfo.DefaultValue;
            });
          }
        }

      }

      //读取授权人
      var tableInfo = prjFileInfo.ProjectTableList.FirstOrDefault(p => p.ModuleName == "授权人");
      // Without an authorizer table, no bidder or consortium keys are added at all, not even
      // placeholders.
      if (tableInfo != null)
      {
        ProjectSpecializedRowInfo itemRowRepeat = null;

        // The lead row is the one whose TabRowKey is "1", or the first row if none has that key.
        // It stays null when the table has no rows, and every bidder field then gets an empty
        // string.
        if (tableInfo.TabRows != null && tableInfo.TabRows.Count > 0)
        {
          itemRowRepeat = tableInfo.TabRows.FirstOrDefault(p => p.TabRowKey == "1");
          if (itemRowRepeat == null)
          {
            itemRowRepeat = tableInfo.TabRows[0];
          }
        }

        string bidderName = itemRowRepeat == null ? "" : itemRowRepeat.TabRows[SysKey.投标人名称规范.ToString()].Value;
        StaticObj.WordTextFieldValueCache.AddOrUpdate("投标人名称", bidderName, (key, value) =>
        {
          return value;
        });

        string xyCode = itemRowRepeat == null ? "" : itemRowRepeat.TabRows[SysKey.投标人统一社会信用代码.ToString()].Value;
        StaticObj.WordTextFieldValueCache.AddOrUpdate("投标人统一社会信用代码", xyCode, (key, value) =>
        {
          return value;
        });

        string frdbName = itemRowRepeat == null ? "" : itemRowRepeat.TabRows[SysKey.投标人单位法定代表人姓名.ToString()].Value;
        StaticObj.WordTextFieldValueCache.AddOrUpdate("投标人法定代表人名称", frdbName, (key, value) =>
        {
          return value;
        });
        string frdbsfz = itemRowRepeat == null ? "" : itemRowRepeat.TabRows[SysKey.投标人单位法定代表人身份证号.ToString()].Value;
        StaticObj.WordTextFieldValueCache.AddOrUpdate("投标人法定代表人身份证号", frdbsfz, (key, value) =>
        {
          return value;
        });
        // The address field is filled from the column keyed by SysKey.投标人全称.
        string fdzs = itemRowRepeat == null ? "" : itemRowRepeat.TabRows[SysKey.投标人全称.ToString()].Value;
        StaticObj.WordTextFieldValueCache.AddOrUpdate("投标人单位地址", fdzs, (key, value) =>
        {
          return value;
        });

        // These placeholders are added whether or not a lead row was found.
        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("投标人名称", "[投标人名称为空]", (key, value) =>
        {
          return value;
        });
        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("投标人统一社会信用代码", "[投标人统一社会信用代码为空]", (key, value) =>
        {
          return value;
        });
        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("投标人法定代表人名称", "[投标人法定代表人名称为空!]", (key, value) =>
        {
          return value;
        });
        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("投标人法定代表人身份证号", "[投标人法定代表人身份证号为空!]", (key, value) =>
        {
          return value;
        });
        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("投标人单位地址", "[投标人单位地址为空!]", (key, value) =>
        {
          return value;
        });

        if (itemRowRepeat != null)
        {
          List<string> lhtcyxxs = new List<string>();
          List<string> lhtcyjyxxs = new List<string>();
          List<string> lhtcyjyxx2s = new List<string>();
          // The name list starts with the lead bidder, so the joined sequence below reads lead
          // first and then the members.
          List<string> lhtmcs = new List<string>() { itemRowRepeat.TabRows[SysKey.投标人名称规范.ToString()].Value };
          // Numbering starts at 2 because the lead counts as member one. The number is turned into
          // a prefix through Helper.ToChinese.
          int idx = 2;
          // Members are every row whose key is not "1". If no row has key "1", the fallback lead
          // row also appears here as a member.
          foreach (var row in tableInfo.TabRows.Where(p => p.TabRowKey != "1"))
          {
            string myTempIdx = Helper.ToChinese(idx);
            string temp = string.Format(@"{0}联合体成员{1}的名称为（必填项）：{2}该联合体成员的法定代表人为（必填项）:{3}该成员的地址为（必填项）:{4}", myTempIdx, row.TabRows[SysKey.投标人名称规范.ToString()].Value, Environment.NewLine, row.TabRows[SysKey.投标人单位法定代表人姓名.ToString()].Value, row.TabRows[SysKey.投标人全称.ToString()].Value);
            lhtcyxxs.Add(temp);


            temp = string.Format(@"{0}联合体成员{1}已委托{2}作为本次投标的代表人，授权代表人代表联合体中标后，签订合同时以联合体各参加方的

代表身份与采购人签订合同，就合同的履行向采购人承担连带责任。{3}现予以公示。{3}", myTempIdx, row.TabRows[SysKey.投标人名称规范.ToString()].Value, Environment.NewLine, row.TabRows[SysKey.投标人单位法定代表人姓名.ToString()].Value);
            lhtcyjyxxs.Add(temp);

            // Both operation-info lists receive the same text, so the two keys filled from them
            // below get identical content.
            lhtcyjyxx2s.Add(temp);

            lhtmcs.Add(row.TabRows[SysKey.投标人名称规范.ToString()].Value);

            idx++;
          }

          // Consortium fields hold data only when the file accepts consortia and a field named
          // 投标人公章单位 exists in the full project list, not just the filtered one. Otherwise every
          // consortium key gets an empty string.
          bool isLht = prjFileInfo.IsAcceptConsortium && prjFileInfo.ProjectInfoList.Any(p => p.Name == "投标人公章单位");
          string qt1 = isLht ? itemRowRepeat.TabRows[SysKey.投标人名称规范.ToString()].Value : "";
          StaticObj.WordTextFieldValueCache.AddOrUpdate("联合体1名称", qt1, (key, value) =>
          {
            return value;
          });
          string qt2 = isLht ? itemRowRepeat.TabRows[SysKey.投标人单位法定代表人姓名.ToString()].Value : "";
          StaticObj.WordTextFieldValueCache.AddOrUpdate("联合体1法定代表人名称", qt2, (key, value) =>
          {
            return value;
          });
          string qt3 = isLht ? itemRowRepeat.TabRows[SysKey.投标人全称.ToString()].Value : "";
          StaticObj.WordTextFieldValueCache.AddOrUpdate("联合体1地址", qt3, (key, value) =>
          {
            return value;
          });

          // Member paragraphs are joined with line breaks. With no member rows, the joined result
          // is an empty string.
          string qt4 = isLht ? string.Join(System.Environment.NewLine, lhtcyxxs) : "";
          StaticObj.WordTextFieldValueCache.AddOrUpdate("联合体1成员信息", qt4, (key, value) =>
          {
            return value;
          });
          string qt5 = isLht ? string.Join(System.Environment.NewLine, lhtcyjyxxs) : "";
          StaticObj.WordTextFieldValueCache.AddOrUpdate("联合体成员经营信息1", qt5, (key, value) =>
          {
            return value;
          });
          string qt6 = isLht ? string.Join(System.Environment.NewLine, lhtcyjyxx2s) : "";
          StaticObj.WordTextFieldValueCache.AddOrUpdate("经营信息联合体成员需要几个行高1", qt6, (key, value) =>
          {
            return value;
          });

          // Names are joined with "、". For a lead A and members B and C, this gives A、B、C.
          string qt7 = isLht ? string.Join("、", lhtmcs) : "";
          StaticObj.WordTextFieldValueCache.AddOrUpdate("联合体名称序列（联合体与成员）", qt7, (key, value) =>
          {
            return value;
          });


        }

        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("联合体1名称", "[投标人联合体名称为空!]", (key, value) =>
        {
          return value;
        });
        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("联合体1法定代表人名称", "[投标人联合体1法定代表人名称为空!]", (key, value) =>
        {
          return value;
        });
        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("联合体1地址", "[投标人联合体1地址为空!]", (key, value) =>
        {
          return value;
        });


        // The fallback text uses the same sentence as a member paragraph. It has "[空]" as the
        // prefix and the literal text {1} in place of each member value.
        string myempty = "[空]";
        string myempty_temp = string.Format(@"{0}联合体成员{1}的名称为（必填项）：{2}该联合体成员的法定代表人为（必填项）:{3}该成员的地址为（必填项）:{4}", myempty, "{1}", Environment.NewLine, "{1}", "{1}");

        // The fallback is only inserted when no lead row existed, because otherwise the consortium
        // block above already wrote this key, possibly as an empty string.
        if (!StaticObj.WordTextFieldValueCache.ContainsKey("联合体1成员信息"))
        {
          StaticObj.WordTextFieldValueCache.TryAdd("联合体1成员信息", myempty_temp);
        }
        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("联合体1成员信息", myempty_temp, (key, value) =>
        {
          return value;
        });

        // The template text is reused here for the operation-info sentence. The next two keys
        // share it.
        myempty_temp = string.Format(@"{0}联合体成员{1}已委托{2}作为本次投标的代表人，授权代表人代表联合体中标后，签订合同时以联合体各参加方的

代表身份与采购人签订合同，就合同的履行向采购人承担连带责任。{3}现予以公示。{3}", myempty, "{1}", Environment.NewLine, "{1}");

        // Both operation-info keys get the same fallback text, matching how they are filled from
        // identical lists when a lead row exists.
        if (!StaticObj.WordTextFieldValueCache.ContainsKey("联合体成员经营信息1"))
        {
          StaticObj.WordTextFieldValueCache.TryAdd("联合体成员经营信息1", myempty_temp);
        }
        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("联合体成员经营信息1", myempty_temp, (key, value) =>
        {
          return value;
        });

        if (!StaticObj.WordTextFieldValueCache.ContainsKey("经营信息联合体成员需要几个行高1"))
        {
          StaticObj.WordTextFieldValueCache.TryAdd("经营信息联合体成员需要几个行高1", myempty_temp);
        }
        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("经营信息联合体成员需要几个行高1", myempty_temp, (key, value) =>
        {
          return value;
        });

        // This placeholder is only ever added to the empty-value cache. When there is no lead row,
        // the value cache gets no entry for this key.
        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("联合体名称序列（联合体与成员）", "[联合体名称序列（联合体与成员）为空！]", (key, value) =>
        {
          return value;
        });
      }
    }
  }
}
