/*
 * Holds one field definition as a change-notifying model built on ValidModelBase: its identity,
 * type, value, bookmark name and many flags. It also builds instances from an XML element. Each
 * core setter compares against the stored value and raises PropertyChanged only on a real change.
 * The Value setter also calls the inherited empty check and validation notification, but skips
 * validation for date types whose old and new text parse to the same moment. FormXElment fills a
 * new instance through those same setters, so parsing fires notifications in attribute order. A
 * trailing block adds plain auto-properties and aliases that forward to Id, Name, Value or
 * WordFieldName.
 */
using FileVerification.Common;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace FileVerification.Model
{
    /// <summary>
    /// RaisePropertyChanged, ValidRaisePropertyChanged, ValidIsEmpty, isNeedValid and IsValueChange
    /// are inherited from ValidModelBase and only called here. An instance made with new starts
    /// with every string null and every flag false, IsEnabled included; only FormXElment defaults
    /// IsEnabled to true.
    /// </summary>
    public class ProjectNumberInfo : ValidModelBase
    {
        /// <summary>
        ///  Id
        /// </summary>
        public string Id
        {
            get
            {
                return _id;
            }
            // Ordinal comparison means a case-only edit such as "a" to "A" counts as a change and
            // notifies, while the same text is a no-op. null and "" differ, so moving between them
            // notifies too. Key, Code, ID, FieldCode and the other Id aliases below write through
            // this setter, so they all notify under the name Id.
            set
            {
                if (string.Equals(_id, value, StringComparison.Ordinal))
                {
                    return;
                }
                _id = value;
                RaisePropertyChanged(() => Id);
            }
        }
        /// <summary>
        /// ParentId
        /// </summary>
        public string ParentId
        {
            get
            {
                return _parentId;
            }
            // FormXElment never assigns ParentId, so an instance built from XML keeps it null
            // until a caller sets it.
            set
            {
                if (string.Equals(_parentId, value, StringComparison.Ordinal))
                {
                    return;
                }
                _parentId = value;
                RaisePropertyChanged(() => ParentId);
            }
        }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            // FieldName, ItemName and Title forward here, so a write through any of them raises
            // the notification for Name, not for the alias name.
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal))
                {
                    return;
                }
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }
        /// <summary>
        ///  编号类型
        /// </summary>
        public string Type
        {
            get
            {
                return _type;
            }
            // The Value setter reads Type when deciding whether a new value is only a reformatted
            // date. A caller that sets both should therefore set Type first; FormXElment does so.
            // A null or empty Type disables that date check, so every real value change then
            // reaches validation.
            set
            {
                if (string.Equals(_type, value, StringComparison.Ordinal))
                {
                    return;
                }
                _type = value;
                RaisePropertyChanged(() => Type);
            }
        }
        /// <summary>
        /// 编号值
        /// </summary>
        public string Value
        {
            get
            {
                return _value;
            }
            // Value is the only core setter that also drives validation: after the plain
            // notification it may call ValidIsEmpty and ValidRaisePropertyChanged. Val, Context,
            // InfoValue, BD_FUNC_VALUE, Content, StringValue, BidAmount and ProjectContent forward
            // here, so writes through them run the same steps.
            set
            {
                // With unchanged text the setter leaves before any notification, empty check or
                // validation runs.
                if (string.Equals(_value, value, StringComparison.Ordinal))
                {
                    return;
                }
                // The previous text is kept so the date comparison further down can tell a real
                // change from the same moment written differently.
                var old = _value;
                _value = value;
                // The plain change notification fires before any validation step, so listeners see
                // the new value even when the validation notification is skipped below.
                RaisePropertyChanged(() => Value);

                // isNeedValid is inherited. When it is false the empty check is skipped, but the
                // validation notification below can still fire, because that step does not consult
                // this flag.
                if (isNeedValid)
                    ValidIsEmpty(() => Value);

                if (old != value)
                {
                    // Going from null to "", or back, passes the ordinal early return because the
                    // two differ. Both sides are still null or empty, so this test stops the
                    // validation notification; the plain PropertyChanged above has already been
                    // raised.
                    if (!string.IsNullOrEmpty(old) || !string.IsNullOrEmpty(value))
                    {
                        if (!string.IsNullOrEmpty(this.Type))
                        {
                            // The Contains test already matches "字符串时间", so any Type holding "时间"
                            // anywhere enters the date comparison. Every other non-empty type goes
                            // straight to the validation notification.
                            if (this.Type.Contains("时间") || this.Type == "字符串时间")
                            {
                                // DateTime.TryParse uses the current culture. Two texts that
                                // differ only in format, such as a zero-padded month against an
                                // unpadded one, parse to equal values; CompareTo then returns 0
                                // and the setter exits without validating. If either side fails to
                                // parse, including an old value of null, the check falls through
                                // and validation fires.
                                if (DateTime.TryParse(old,out var o) && DateTime.TryParse(value,out var n) && o.CompareTo(n) == 0)
                                {
                                    return;
                                }
                            }
                        }

                        // Reached for every real change with at least one non-empty side, except a
                        // date-typed change whose two sides parse to the same moment.
                        ValidRaisePropertyChanged(() => Value);
                    }
                }
            }
        }       
        /// <summary>
        /// 文档字段名称
        /// </summary>
        public string WordFieldName
        {
            get
            {
                return _wordFieldName;
            }
            // Mark, MarkName, OutBookMarkName, OutBookmarkName and FormatFieldName all forward
            // here. They share this one stored string, and a write through any of them notifies as
            // WordFieldName.
            set
            {
                if (string.Equals(_wordFieldName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _wordFieldName = value;
                RaisePropertyChanged(() => WordFieldName);
            }
        }
        /// <summary>
        /// 核对关系名称
        /// </summary>
        public string CheckBillRelationName
        {
            get
            {
                return _checkBillRelationId;
            }
            // The backing field is _checkBillRelationId. FormXElment copies this property from its
            // own attribute only when that attribute exists.
            set
            {
                if (string.Equals(_checkBillRelationId, value, StringComparison.Ordinal))
                {
                    return;
                }
                _checkBillRelationId = value;
                RaisePropertyChanged(() => CheckBillRelationName);
            }
        }
        /// <summary>
        /// 导入前自动核對
        /// </summary>
        public bool IsCheckBillOfBeforeImporting
        {
            get
            {
                return _isCheckBillOfBeforeImporting;
            }
            // Flag setters compare with == and return early, so assigning the current value raises
            // nothing. FormXElment sets this flag to false when the attribute is missing or does
            // not parse.
            set
            {
                if (_isCheckBillOfBeforeImporting == value)
                {
                    return;
                }

                _isCheckBillOfBeforeImporting = value;
                RaisePropertyChanged(() => IsCheckBillOfBeforeImporting);
            }
        }
        /// <summary>
        /// 是否隐藏
        /// </summary>
        public bool IsHide
        {
            get
            {
                return _isHide;
            }
            // A missing attribute leaves this flag false after FormXElment. Because false equals
            // the starting value, that assignment raises no notification.
            set
            {
                if (_isHide == value)
                {
                    return;
                }

                _isHide = value;
                RaisePropertyChanged(() => IsHide);
            }
        }
        /// <summary>
        /// 是否启用
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return _isEnbale;
            }
            // Backed by _isEnbale. This is the only flag FormXElment defaults to true when its
            // attribute is absent. A present but unparsable attribute still yields false, because
            // bool.TryParse writes false on failure.
            set
            {
                if (_isEnbale == value)
                {
                    return;
                }

                _isEnbale = value;
                RaisePropertyChanged(() => IsEnabled);
            }
        }
        /// <summary>
        /// 是否是暂列金额
        /// </summary>
        public bool IsZanLieJinE
        {
            get
            {
                return _isZanLieJinE;
            }
            // This flag and the others down to IsTouBiaoZongBaoJiaDaXie share one pattern.
            // FormXElment reads each from its own OpXmlFieldConts attribute, and both a missing
            // and an unparsable attribute leave it false.
            set
            {
                if (_isZanLieJinE == value)
                {
                    return;
                }

                _isZanLieJinE = value;
                RaisePropertyChanged(() => IsZanLieJinE);
            }
        }
        /// <summary>
        /// 装修工程暂估价合计（万以下）
        /// </summary>
        public bool IsZhuangYeGongChengZanGuJiaTotal
        {
            get
            {
                return _isZhuangYeGongChengZanGuJiaTotal;
            }
            // This flag and IsZhuangYeGongChengZanGuJiaTotalWanYuan are independent fields read
            // from separate attributes. Setting one does not change the other, so both may be true
            // at once.
            set
            {
                if (_isZhuangYeGongChengZanGuJiaTotal == value)
                {
                    return;
                }

                _isZhuangYeGongChengZanGuJiaTotal = value;
                RaisePropertyChanged(() => IsZhuangYeGongChengZanGuJiaTotal);
            }
        }
        /// <summary>
        /// 装修工程暂估价合计（万以上（含））
        /// </summary>
        public bool IsZhuangYeGongChengZanGuJiaTotalWanYuan
        {
            get
            {
                return _isZhuangYeGongChengZanGuJiaTotalWanYuan;
            }
            set
            {
                if (_isZhuangYeGongChengZanGuJiaTotalWanYuan == value)
                {
                    return;
                }

                _isZhuangYeGongChengZanGuJiaTotalWanYuan = value;
                RaisePropertyChanged(() => IsZhuangYeGongChengZanGuJiaTotalWanYuan);
            }
        }
        /// <summary>
        /// 材料暂估价合计
        /// </summary>
        public bool IsCaiLiaoZanGuJiaTotal
        {
            get
            {
                return _isCaiLiaoZanGuJiaTotal;
            }
            // Read from its own attribute; no other flag in this class is computed from it or from
            // its neighbours.
            set
            {
                if (_isCaiLiaoZanGuJiaTotal == value)
                {
                    return;
                }

                _isCaiLiaoZanGuJiaTotal = value;
                RaisePropertyChanged(() => IsCaiLiaoZanGuJiaTotal);
            }
        }
        /// <summary>
        /// 是否是暂估金额
        /// </summary>
        public bool IsZanGuJinE
        {
            get
            {
                return _isZanGuJinE;
            }
            set
            {
                if (_isZanGuJinE == value)
                {
                    return;
                }

                _isZanGuJinE = value;
                RaisePropertyChanged(() => IsZanGuJinE);
            }
        }
        /// <summary>
        /// 暂估价和暂列金额合计
        /// </summary>
        public bool IsZanGuJiaAndZanLieJinTotal
        {
            get
            {
                return _isZanGuJiaAndZanLieJinTotal;
            }
            // Nothing here derives this flag from IsZanGuJinE or IsZanLieJinE. Each of the three
            // is read from its own attribute and set only through its own setter.
            set
            {
                if (_isZanGuJiaAndZanLieJinTotal == value)
                {
                    return;
                }

                _isZanGuJiaAndZanLieJinTotal = value;
                RaisePropertyChanged(() => IsZanGuJiaAndZanLieJinTotal);
            }
        }
        /// <summary>
        /// 占比建安费
        /// </summary>
        public bool IsZhanBiJianAnFei
        {
            get
            {
                return _isZhanBiJianAnFei;
            }
            set
            {
                if (_isZhanBiJianAnFei == value)
                {
                    return;
                }

                _isZhanBiJianAnFei = value;
                RaisePropertyChanged(() => IsZhanBiJianAnFei);
            }
        }
        /// <summary>
        /// 建安费
        /// </summary>
        public bool IsJianAnFei
        {
            get
            {
                return _isJianAnFei;
            }
            // IsJianAnFei and IsZhanBiJianAnFei are separate fields with separate attributes, and
            // neither setter touches the other.
            set
            {
                if (_isJianAnFei == value)
                {
                    return;
                }

                _isJianAnFei = value;
                RaisePropertyChanged(() => IsJianAnFei);
            }
        }
        /// <summary>
        /// 项目名称
        /// </summary>
        public bool IsProjectName
        {
            get
            {
                return _isProjectName;
            }
            // Unrelated to the ProjectName auto-property and the PROJECT_NAME constant below. This
            // flag comes from its own attribute, and none of the three updates another.
            set
            {
                if (_isProjectName == value)
                {
                    return;
                }

                _isProjectName = value;
                RaisePropertyChanged(() => IsProjectName);
            }
        }
        /// <summary>
        /// 防護文明措施費
        /// </summary>
        public bool IsFangHuWenMingCuoShiFei
        {
            get
            {
                return _isFangHuWenMingCuoShiFei;
            }
            set
            {
                if (_isFangHuWenMingCuoShiFei == value)
                {
                    return;
                }

                _isFangHuWenMingCuoShiFei = value;
                RaisePropertyChanged(() => IsFangHuWenMingCuoShiFei);
            }
        }
        /// <summary>
        /// 社会保险费
        /// </summary>
        public bool IsSheHuiBaoXianFei
        {
            get
            {
                return _isSheHuiBaoXianFei;
            }
            set
            {
                if (_isSheHuiBaoXianFei == value)
                {
                    return;
                }

                _isSheHuiBaoXianFei = value;
                RaisePropertyChanged(() => IsSheHuiBaoXianFei);
            }
        }
        /// <summary>
        /// 分部分项合计
        /// </summary>
        public bool IsFenBuFenXiangTotal
        {
            get
            {
                return _isFenBuFenXiangTotal;
            }
            set
            {
                if (_isFenBuFenXiangTotal == value)
                {
                    return;
                }

                _isFenBuFenXiangTotal = value;
                RaisePropertyChanged(() => IsFenBuFenXiangTotal);
            }
        }
        /// <summary>
        /// 工程设备（金额）合计
        /// </summary>
        public bool IsGongChengSbTotal
        {
            get
            {
                return _isGongChengSbTotal;
            }
            // Declared between IsFenBuFenXiangTotal and IsCuoShiTotal, but FormXElment reads it
            // after IsTouBiaoZongBaoJia. Read order only affects the order of notifications raised
            // while parsing.
            set
            {
                if (_isGongChengSbTotal == value)
                {
                    return;
                }

                _isGongChengSbTotal = value;
                RaisePropertyChanged(() => IsGongChengSbTotal);
            }
        }
        /// <summary>
        /// 措施项目
        /// </summary>
        public bool IsCuoShiTotal
        {
            get
            {
                return _isCuoShiTotal;
            }
            set
            {
                if (_isCuoShiTotal == value)
                {
                    return;
                }

                _isCuoShiTotal = value;
                RaisePropertyChanged(() => IsCuoShiTotal);
            }
        }
        /// <summary>
        /// 其它项目
        /// </summary>
        public bool IsQiTaTotal
        {
            get
            {
                return _isQiTaTotal;
            }
            set
            {
                if (_isQiTaTotal == value)
                {
                    return;
                }

                _isQiTaTotal = value;
                RaisePropertyChanged(() => IsQiTaTotal);
            }
        }
        /// <summary>
        /// 规费合计
        /// </summary>
        public bool IsGuiFeiTotal
        {
            get
            {
                return _isGuiFeiTotal;
            }
            set
            {
                if (_isGuiFeiTotal == value)
                {
                    return;
                }

                _isGuiFeiTotal = value;
                RaisePropertyChanged(() => IsGuiFeiTotal);
            }
        }
        /// <summary>
        /// 增值税合计
        /// </summary>
        public bool IsZengZhiShuiTotal
        {
            get
            {
                return _isZengZhiShuiTotal;
            }
            set
            {
                if (_isZengZhiShuiTotal == value)
                {
                    return;
                }

                _isZengZhiShuiTotal = value;
                RaisePropertyChanged(() => IsZengZhiShuiTotal);
            }
        }

        /// <summary>
        /// 投标总报价
        /// </summary>
        public bool IsTouBiaoZongBaoJia
        {
            get
            {
                return _isTouBiaoZongBaoJia;
            }
            set
            {
                if (_isTouBiaoZongBaoJia == value)
                {
                    return;
                }

                _isTouBiaoZongBaoJia = value;
                RaisePropertyChanged(() => IsTouBiaoZongBaoJia);
            }
        }
        /// <summary>
        /// 投标总报价大写
        /// </summary>
        public bool IsTouBiaoZongBaoJiaDaXie
        {
            get
            {
                return _isTouBiaoZongBaoJiaDaXie;
            }
            // Independent of IsTouBiaoZongBaoJia. FormXElment reads it from a separate attribute,
            // and setting one leaves the other as it was.
            set
            {
                if (_isTouBiaoZongBaoJiaDaXie == value)
                {
                    return;
                }

                _isTouBiaoZongBaoJiaDaXie = value;
                RaisePropertyChanged(() => IsTouBiaoZongBaoJiaDaXie);
            }
        }
        /// <summary>
        /// idx
        /// </summary>
        public string Idx
        {
            get
            {
                return _idx;
            }
            // Kept as raw attribute text and never parsed as a number here. "10" and "010" are
            // therefore different values, and switching between them notifies.
            set
            {
                if (string.Equals(_idx, value, StringComparison.Ordinal))
                {
                    return;
                }
                _idx = value;
                RaisePropertyChanged(() => Idx);
            }
        }
        /// <summary>
        /// 批註
        /// </summary>
        public string ToolTip
        {
            get
            {
                return _toolTip;
            }
            // Copied only when the attribute exists. An empty attribute sets "" instead of leaving
            // null, which counts as a change from the initial null and notifies.
            set
            {
                if (string.Equals(_toolTip, value, StringComparison.Ordinal))
                {
                    return;
                }
                _toolTip = value;
                RaisePropertyChanged(() => ToolTip);
            }
        }
        /// <summary>
        /// 是否从删除的字段找
        /// </summary>
        public bool IsDeletedField
        {
            get
            {
                return _isDeletedField;
            }
            // Read like the other flags: absent or unparsable means false.
            set
            {
                if (_isDeletedField == value)
                {
                    return;
                }

                _isDeletedField = value;
                RaisePropertyChanged(() => IsDeletedField);
            }
        }
        /// <summary>
        /// 是否在获取字段的时候优先获取删除后的字段
        /// </summary>
        public bool IsDeletedWithEmpty
        {
            get
            {
                return _isDeletedWithEmpty;
            }
            // FormXElment reads this through a local that shares the property's name. The method
            // is static, so the two do not clash, and the value still reaches the property through
            // the setter.
            set
            {
                if (_isDeletedWithEmpty == value)
                {
                    return;
                }

                _isDeletedWithEmpty = value;
                RaisePropertyChanged(() => IsDeletedWithEmpty);
            }
        }
        /// <summary>
        /// 关联的ID
        /// </summary>
        public string LinkID
        {
            get
            {
                return _linkID;
            }
            // FormXElment reads LinkID, ComboxLinkValue and ValueLinkId from three separate
            // attributes. None of the three is derived from another in this class.
            set
            {
                if (string.Equals(_linkID, value, StringComparison.Ordinal))
                {
                    return;
                }
                _linkID = value;
                RaisePropertyChanged(() => LinkID);
            }
        }
        /// <summary>
        /// 关联下拉框的值
        /// </summary>
        public string ComboxLinkValue
        {
            get
            {
                return _comboxLinkValue;
            }
            set
            {
                if (string.Equals(_comboxLinkValue, value, StringComparison.Ordinal))
                {
                    return;
                }
                _comboxLinkValue = value;
                RaisePropertyChanged(() => ComboxLinkValue);
            }
        }
        /// <summary>
        /// 关联值的Id
        /// </summary>
        public string ValueLinkId
        {
            get
            {
                return _valueLinkId;
            }
            set
            {
                if (string.Equals(_valueLinkId, value, StringComparison.Ordinal))
                {
                    return;
                }
                _valueLinkId = value;
                RaisePropertyChanged(() => ValueLinkId);
            }
        }
        /// <summary>
        /// 总包人属性
        /// </summary>
        public string ZbrAttributeType
        {
            get
            {
                return _zbrAttributeType;
            }
            // FormXElment reads this from the constant spelled ZbrAttriubleType. The property and
            // the constant are spelled differently, so a text search for one will not find the
            // other.
            set
            {
                if (string.Equals(_zbrAttributeType, value, StringComparison.Ordinal))
                {
                    return;
                }
                _zbrAttributeType = value;
                RaisePropertyChanged(() => ZbrAttributeType);
            }
        }
        /// <summary>
        /// 总包人分包人属性
        /// </summary>
        public string ZbdlAttributeType
        {
            get
            {
                return _zbdlAttributeType;
            }
            // Likewise filled from the constant spelled ZbdlAttriubleType. It is stored apart from
            // ZbrAttributeType, with no link between the two.
            set
            {
                if (string.Equals(_zbdlAttributeType, value, StringComparison.Ordinal))
                {
                    return;
                }
                _zbdlAttributeType = value;
                RaisePropertyChanged(() => ZbdlAttributeType);
            }
        }
        /// <summary>
        /// 所属根节点
        /// </summary>
        public string GroupName
        {
            get
            {
                return _groupName;
            }
            // Copied straight from its attribute when present; otherwise it stays null.
            set
            {
                if (string.Equals(_groupName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _groupName = value;
                RaisePropertyChanged(() => GroupName);
            }
        }
        /// <summary>
        /// 编号属性下的是否是被选
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            // Never read from XML, so an instance from FormXElment starts unselected. The value
            // changes only through this setter.
            set
            {
                if (_isSelected == value)
                {
                    return;
                }

                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }
        /// <summary>
        /// 对应模板表格的ID
        /// </summary>
        public string TemplateTableId
        {
            get
            {
                return _templateTableId;
            }
            // Copied from its attribute with the attribute's own Value, like most string fields
            // here.
            set
            {
                if (string.Equals(_templateTableId, value, StringComparison.Ordinal))
                {
                    return;
                }

                _templateTableId = value;
                RaisePropertyChanged(() => TemplateTableId);
            }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get
            {
                return _remark;
            }
            // FormXElment fills this through XmlHelper.GetXmlAttributeValue rather than the
            // attribute's Value, and only after checking that the attribute exists.
            set
            {
                if (string.Equals(_remark, value, StringComparison.Ordinal))
                {
                    return;
                }
                _remark = value;
                RaisePropertyChanged(() => Remark);
            }
        }
        /// <summary>
        /// 是否需要同步项目字段
        /// </summary>
        public bool IsSync
        {
            get
            {
                return _isSync;
            }
            // FormXElment does not read IsSync, though it reads SyncFieldName and
            // IsCanEditAfterSync. After parsing it is therefore false whatever the XML holds.
            set
            {
                if (_isSync == value)
                {
                    return;
                }

                _isSync = value;
                RaisePropertyChanged(() => IsSync);
            }
        }
        /// <summary>
        /// 同步的项目字段名称
        /// </summary>
        public string SyncFieldName
        {
            get
            {
                return _syncFieldName;
            }
            // Filled by FormXElment through XmlHelper.GetXmlAttributeValue when its attribute
            // exists. Setting it does not change IsSync.
            set
            {
                if (string.Equals(_syncFieldName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _syncFieldName = value;
                RaisePropertyChanged(() => SyncFieldName);
            }
        }
        /// <summary>
        /// 在同步字段之后是否允许修改
        /// </summary>
        public bool IsCanEditAfterSync
        {
            get
            {
                return _isCanEditAfterSync;
            }
            // Absent or unparsable in the XML means false after FormXElment.
            set
            {
                if (_isCanEditAfterSync == value)
                {
                    return;
                }

                _isCanEditAfterSync = value;
                RaisePropertyChanged(() => IsCanEditAfterSync);
            }
        }
        /// <summary>
        /// 关联的数据默认值
        /// </summary>
        public string LinkDefaultValue
        {
            get
            {
                return _linkDefaultValue;
            }
            // FormXElment does not read this, so it stays null until a caller sets it.
            set
            {
                if (string.Equals(_linkDefaultValue, value, StringComparison.Ordinal))
                {
                    return;
                }
                _linkDefaultValue = value;
                RaisePropertyChanged(() => LinkDefaultValue);
            }
        }
        /// <summary>
        /// 选择的文档地址
        /// </summary>
        [ColumnMapping(IsNotInXml = true)]
        [XmlIgnore]
        public string SelectDocumentUrl
        {
            // XmlIgnore keeps XmlSerializer from writing or reading this property, and
            // ColumnMapping marks it IsNotInXml. FormXElment still reads it from an attribute when
            // one is present.
            get
            {
                return _selectDocumentUrl;
            }
            // Unlike the other setters this one has no early return: it always stores the value
            // and always raises PropertyChanged, even for equal text. It sets the inherited
            // IsValueChange to true on any difference and never sets it back to false. The !=
            // operator on strings compares ordinally.
            set
            {
                if (_selectDocumentUrl != value)
                {
                    IsValueChange = true;
                }
                _selectDocumentUrl = value;

                RaisePropertyChanged(() => SelectDocumentUrl);
            }
        }
        /// <summary>
        /// 富文本关联值
        /// </summary>
        public string RichTextFieldLinkValue
        {
            get
            {
                return _richTextFieldLinkValue;
            }
            // Copied from its attribute when present; otherwise null.
            set
            {
                if (string.Equals(_richTextFieldLinkValue, value, StringComparison.Ordinal))
                {
                    return;
                }
                _richTextFieldLinkValue = value;
                RaisePropertyChanged(() => RichTextFieldLinkValue);
            }
        }

        /// <summary>
        /// 默认值
        /// </summary>
        public string DefaultValue
        {
            get
            {
                return _defaultValue;
            }
            // FormXElment writes the Value attribute's text here as well as into Value. Later
            // changes to Value do not touch DefaultValue, so it keeps the parsed text even when
            // the current-time rule replaces Value.
            set
            {
                if (string.Equals(_defaultValue, value, StringComparison.Ordinal))
                {
                    return;
                }
                _defaultValue = value;
                RaisePropertyChanged(() => DefaultValue);
            }
        }
        /// <summary>
        /// 是否HtField字段
        /// </summary>
        public bool IsHtField
        {
            get
            {
                return _isHtField;
            }
            // Absent or unparsable in the XML means false after FormXElment.
            set
            {
                if (_isHtField == value)
                {
                    return;
                }

                _isHtField = value;
                RaisePropertyChanged(() => IsHtField);
            }
        }


        /// <summary>
        /// Backing fields for the notifying properties above; FormXElment and the aliases reach
        /// them only through the setters. Two names differ from their properties: _isEnbale backs
        /// IsEnabled, and _checkBillRelationId backs CheckBillRelationName.
        /// </summary>
        private string _id;
        private string _parentId;
        private string _name;
        private string _type;
        private string _value;
        private string _wordFieldName;
        private string _checkBillRelationId;
        private bool _isCheckBillOfBeforeImporting;
        private bool _isHide;
        private bool _isEnbale;
        private bool _isZanLieJinE;
        private bool _isZhuangYeGongChengZanGuJiaTotal;
        private bool _isZhuangYeGongChengZanGuJiaTotalWanYuan;
        private bool _isCaiLiaoZanGuJiaTotal;
        private bool _isZanGuJinE;
        private bool _isZanGuJiaAndZanLieJinTotal;
        private bool _isZhanBiJianAnFei;
        private bool _isJianAnFei;
        private bool _isProjectName;
        private bool _isFangHuWenMingCuoShiFei;
        private bool _isSheHuiBaoXianFei;
        private bool _isFenBuFenXiangTotal;
        private bool _isCuoShiTotal;
        private bool _isQiTaTotal;
        private bool _isGuiFeiTotal;
        private bool _isZengZhiShuiTotal;
        private bool _isTouBiaoZongBaoJia;
        private bool _isGongChengSbTotal;
        private bool _isTouBiaoZongBaoJiaDaXie;
        private string _idx;
        private string _toolTip;
        private bool _isDeletedField;
        private bool _isDeletedWithEmpty;
        private string _linkID;
        private string _comboxLinkValue;
        private string _valueLinkId;
        private string _zbrAttributeType;
        private string _zbdlAttributeType;
        private string _groupName;
        private bool _isSelected;
        private string _templateTableId;
        private string _remark;
        private bool _isSync;
        private string _syncFieldName;
        private bool _isCanEditAfterSync;
        private string _linkDefaultValue;
        private string _selectDocumentUrl;
        private string _richTextFieldLinkValue;
        private string _defaultValue;
        private bool _isHtField;




        /// <summary>
        /// Builds a new instance from item's attributes, each found by its OpXmlFieldConts name.
        /// String attributes are copied only when present, so missing ones stay null. Flag
        /// attributes go through bool.TryParse, which accepts "true" or "False" in any letter case
        /// but turns "1", "yes" or blank into false. Every value passes through the public setters,
        /// so parsing raises notifications and, for Value, the validation hooks. A null item throws
        /// on the first Attribute call.
        /// </summary>
        public static ProjectNumberInfo FormXElment(XElement item)
        {
            // Every property starts at its default. The setters' early returns therefore make the
            // explicit false assignments in the else branches raise nothing.
            var mode = new ProjectNumberInfo();
            if (item.Attribute(OpXmlFieldConts.Id) != null)
            {
                mode.Id = item.Attribute(OpXmlFieldConts.Id).Value;
            }
            if (item.Attribute(OpXmlFieldConts.Idx) != null)
            {
                mode.Idx = item.Attribute(OpXmlFieldConts.Idx).Value;
            }
            if (item.Attribute(OpXmlFieldConts.Name) != null)
            {
                mode.Name = item.Attribute(OpXmlFieldConts.Name).Value;
            }
            if (item.Attribute(OpXmlFieldConts.Type) != null)
            {
                // Type is assigned before Value, so the Value setter's date comparison sees the
                // parsed type.
                mode.Type = item.Attribute(OpXmlFieldConts.Type).Value;
            }
            if (item.Attribute(OpXmlFieldConts.Value) != null)
            {
                // mode is brand new, so Value is still null and this test passes. The attribute
                // text becomes Value through the setter, which notifies and, for non-empty text,
                // raises the validation notification.
                if (string.IsNullOrEmpty(mode.Value))
                {
                    mode.Value = item.Attribute(OpXmlFieldConts.Value).Value;
                }
                // DefaultValue gets the same text, so it still records the XML value if the
                // current-time rule below overwrites Value.
                mode.DefaultValue = item.Attribute(OpXmlFieldConts.Value).Value;
            }
            if (item.Attribute(OpXmlFieldConts.WordFieldName) != null)
            {
                mode.WordFieldName = item.Attribute(OpXmlFieldConts.WordFieldName).Value;
            }
            if (item.Attribute(OpXmlFieldConts.LinkID) != null)
            {
                mode.LinkID = item.Attribute(OpXmlFieldConts.LinkID).Value;
            }
            if (item.Attribute(OpXmlFieldConts.ComboxLinkValue) != null)
            {
                mode.ComboxLinkValue = item.Attribute(OpXmlFieldConts.ComboxLinkValue).Value;
            }
            if (item.Attribute(OpXmlFieldConts.ValueLinkId) != null)
            {
                mode.ValueLinkId = item.Attribute(OpXmlFieldConts.ValueLinkId).Value;
            }
            if (item.Attribute(OpXmlFieldConts.ZbrAttriubleType) != null)
            {
                mode.ZbrAttributeType = item.Attribute(OpXmlFieldConts.ZbrAttriubleType).Value;
            }
            if (item.Attribute(OpXmlFieldConts.ZbdlAttriubleType) != null)
            {
                mode.ZbdlAttributeType = item.Attribute(OpXmlFieldConts.ZbdlAttriubleType).Value;
            }
            if (item.Attribute(OpXmlFieldConts.GroupName) != null)
            {
                mode.GroupName = item.Attribute(OpXmlFieldConts.GroupName).Value;
            }
            if (item.Attribute(OpXmlFieldConts.CheckBillRelationName) != null)
            {
                mode.CheckBillRelationName = item.Attribute(OpXmlFieldConts.CheckBillRelationName).Value;
            }
            if (item.Attribute(OpXmlFieldConts.IsCheckBillOfBeforeImporting) != null)
            {
                var isCheckBillOfBeforeImporting = false;
                // On a parse failure bool.TryParse sets the out value to false. For example,
                // "TRUE" gives true, but "1" gives false.
                bool.TryParse(item.Attribute(OpXmlFieldConts.IsCheckBillOfBeforeImporting).Value, out isCheckBillOfBeforeImporting);
                mode.IsCheckBillOfBeforeImporting = isCheckBillOfBeforeImporting;
            }
            else
            {
                // An absent attribute means false. This matches the starting value, so the setter
                // returns early.
                mode.IsCheckBillOfBeforeImporting = false;
            }
            if (item.Attribute(OpXmlFieldConts.IsHide) != null)
            {
                var isHide = false;
                bool.TryParse(item.Attribute(OpXmlFieldConts.IsHide).Value, out isHide);
                mode.IsHide = isHide;
            }
            else
            {
                mode.IsHide = false;
            }
            if (item.Attribute(OpXmlFieldConts.IsEnbale) != null)
            {
                var isEnbale = false;
                bool.TryParse(item.Attribute(OpXmlFieldConts.IsEnbale).Value, out isEnbale);
                // A present attribute is the only way IsEnabled can end up false. For example,
                // enable text of "false" or "no" both give false.
                mode.IsEnabled = isEnbale;
            }
            else
            {
                // With no attribute the flag becomes true. This changes it from the starting
                // false, so the setter raises PropertyChanged.
                mode.IsEnabled = true;
            }
            if (item.Attribute(OpXmlFieldConts.IsZanLieJinE) != null)
            {
                var isZanLieJinE = false;
                bool.TryParse(item.Attribute(OpXmlFieldConts.IsZanLieJinE).Value, out isZanLieJinE);
                mode.IsZanLieJinE = isZanLieJinE;
            }
            else
            {
                mode.IsZanLieJinE = false;
            }
            if (item.Attribute(OpXmlFieldConts.IsZhuangYeGongChengZanGuJiaTotal) != null)
            {
                var isZhuangYeGongChengZanGuJiaTotal = false;
                bool.TryParse(item.Attribute(OpXmlFieldConts.IsZhuangYeGongChengZanGuJiaTotal).Value, out isZhuangYeGongChengZanGuJiaTotal);
                mode.IsZhuangYeGongChengZanGuJiaTotal = isZhuangYeGongChengZanGuJiaTotal;
            }
            else
            {
                mode.IsZhuangYeGongChengZanGuJiaTotal = false;
            }
            if (item.Attribute(OpXmlFieldConts.IsZhuangYeGongChengZanGuJiaTotalWanYuan) != null)
            {
                var isZhuangYeGongChengZanGuJiaTotalWanYuan = false;
                bool.TryParse(item.Attribute(OpXmlFieldConts.IsZhuangYeGongChengZanGuJiaTotalWanYuan).Value, out isZhuangYeGongChengZanGuJiaTotalWanYuan);
                mode.IsZhuangYeGongChengZanGuJiaTotalWanYuan = isZhuangYeGongChengZanGuJiaTotalWanYuan;
            }
            else
            {
                mode.IsZhuangYeGongChengZanGuJiaTotalWanYuan = false;
            }
            if (item.Attribute(OpXmlFieldConts.IsCaiLiaoZanGuJiaTotal) != null)
            {
                var isCaiLiaoZanGuJiaTotal = false;
                bool.TryParse(item.Attribute(OpXmlFieldConts.IsCaiLiaoZanGuJiaTotal).Value, out isCaiLiaoZanGuJiaTotal);
                mode.IsCaiLiaoZanGuJiaTotal = isCaiLiaoZanGuJiaTotal;
            }
            else
            {
                mode.IsCaiLiaoZanGuJiaTotal = false;
            }
            if (item.Attribute(OpXmlFieldConts.IsZanGuJinE) != null)
            {
                var isZanGuJinE = false;
                bool.TryParse(item.Attribute(OpXmlFieldConts.IsZanGuJinE).Value, out isZanGuJinE);
                mode.IsZanGuJinE = isZanGuJinE;
            }
            else
            {
                mode.IsZanGuJinE = false;
            }
            if (item.Attribute(OpXmlFieldConts.IsZanGuJiaAndZanLieJinTotal) != null)
            {
                var isZanGuJiaAndZanLieJinTotal = false;
                bool.TryParse(item.Attribute(OpXmlFieldConts.IsZanGuJiaAndZanLieJinTotal).Value, out isZanGuJiaAndZanLieJinTotal);
                mode.IsZanGuJiaAndZanLieJinTotal = isZanGuJiaAndZanLieJinTotal;
            }
            else
            {
                mode.IsZanGuJiaAndZanLieJinTotal = false;
            }
            if (item.Attribute(OpXmlFieldConts.IsZhanBiJianAnFei) != null)
            {
                var isZhanBiJianAnFei = false;
                bool.TryParse(item.Attribute(OpXmlFieldConts.IsZhanBiJianAnFei).Value, out isZhanBiJianAnFei);
                mode.IsZhanBiJianAnFei = isZhanBiJianAnFei;
            }
            else
            {
                mode.IsZhanBiJianAnFei = false;
            }

            if (item.Attribute(OpXmlFieldConts.IsJianAnFei) != null)
            {
                var isJianAnFei = false;
                bool.TryParse(item.Attribute(OpXmlFieldConts.IsJianAnFei).Value, out isJianAnFei);
                mode.IsJianAnFei = isJianAnFei;
            }
            else
            {
                mode.IsJianAnFei = false;
            }
            if (item.Attribute(OpXmlFieldConts.IsProjectName) != null)
            {
                var isProjectName = false;
                bool.TryParse(item.Attribute(OpXmlFieldConts.IsProjectName).Value, out isProjectName);
                mode.IsProjectName = isProjectName;
            }
            else
            {
                mode.IsProjectName = false;
            }

            if (item.Attribute(OpXmlFieldConts.IsFangHuWenMingCuoShiFei) != null)
            {
                var isFangHuWenMingCuoShiFei = false;
                bool.TryParse(item.Attribute(OpXmlFieldConts.IsFangHuWenMingCuoShiFei).Value, out isFangHuWenMingCuoShiFei);
                mode.IsFangHuWenMingCuoShiFei = isFangHuWenMingCuoShiFei;
            }
            else
            {
                mode.IsFangHuWenMingCuoShiFei = false;
            }

            if (item.Attribute(OpXmlFieldConts.IsSheHuiBaoXianFei) != null)
            {
                var isSheHuiBaoXianFei = false;
                bool.TryParse(item.Attribute(OpXmlFieldConts.IsSheHuiBaoXianFei).Value, out isSheHuiBaoXianFei);
                mode.IsSheHuiBaoXianFei = isSheHuiBaoXianFei;
            }
            else
            {
                mode.IsSheHuiBaoXianFei = false;
            }

            if (item.Attribute(OpXmlFieldConts.IsFenBuFenXiangTotal) != null)
            {
                var isFenBuFenXiangTotal = false;
                bool.TryParse(item.Attribute(OpXmlFieldConts.IsFenBuFenXiangTotal).Value, out isFenBuFenXiangTotal);
                mode.IsFenBuFenXiangTotal = isFenBuFenXiangTotal;
            }
            else
            {
                mode.IsFenBuFenXiangTotal = false;
            }
            if (item.Attribute(OpXmlFieldConts.IsCuoShiTotal) != null)
            {
                var isCuoShiTotal = false;
                bool.TryParse(item.Attribute(OpXmlFieldConts.IsCuoShiTotal).Value, out isCuoShiTotal);
                mode.IsCuoShiTotal = isCuoShiTotal;
            }
            else
            {
                mode.IsCuoShiTotal = false;
            }
            if (item.Attribute(OpXmlFieldConts.IsQiTaTotal) != null)
            {
                var isQiTaTotal = false;
                bool.TryParse(item.Attribute(OpXmlFieldConts.IsQiTaTotal).Value, out isQiTaTotal);
                mode.IsQiTaTotal = isQiTaTotal;
            }
            else
            {
                mode.IsQiTaTotal = false;
            }
            if (item.Attribute(OpXmlFieldConts.IsGuiFeiTotal) != null)
            {
                var isGuiFeiTotal = false;
                bool.TryParse(item.Attribute(OpXmlFieldConts.IsGuiFeiTotal).Value, out isGuiFeiTotal);
                mode.IsGuiFeiTotal = isGuiFeiTotal;
            }
            else
            {
                mode.IsGuiFeiTotal = false;
            }
            if (item.Attribute(OpXmlFieldConts.IsZengZhiShuiTotal) != null)
            {
                var isZengZhiShuiTotal = false;
                bool.TryParse(item.Attribute(OpXmlFieldConts.IsZengZhiShuiTotal).Value, out isZengZhiShuiTotal);
                mode.IsZengZhiShuiTotal = isZengZhiShuiTotal;
            }
            else
            {
                mode.IsZengZhiShuiTotal = false;
            }
            if (item.Attribute(OpXmlFieldConts.IsTouBiaoZongBaoJia) != null)
            {
                var isTouBiaoZongBaoJia = false;
                bool.TryParse(item.Attribute(OpXmlFieldConts.IsTouBiaoZongBaoJia).Value, out isTouBiaoZongBaoJia);
                mode.IsTouBiaoZongBaoJia = isTouBiaoZongBaoJia;
            }
            else
            {
                mode.IsTouBiaoZongBaoJia = false;
            }
            if (item.Attribute(OpXmlFieldConts.IsGongChengSbTotal) != null)
            {
                var isGongChengSbTotal = false;
                bool.TryParse(item.Attribute(OpXmlFieldConts.IsGongChengSbTotal).Value, out isGongChengSbTotal);
                mode.IsGongChengSbTotal = isGongChengSbTotal;
            }
            else
            {
                mode.IsGongChengSbTotal = false;
            }
            if (item.Attribute(OpXmlFieldConts.IsTouBiaoZongBaoJiaDaXie) != null)
            {
                var isTouBiaoZongBaoJiaDaXie = false;
                bool.TryParse(item.Attribute(OpXmlFieldConts.IsTouBiaoZongBaoJiaDaXie).Value, out isTouBiaoZongBaoJiaDaXie);
                mode.IsTouBiaoZongBaoJiaDaXie = isTouBiaoZongBaoJiaDaXie;
            }
            else
            {
                mode.IsTouBiaoZongBaoJiaDaXie = false;
            }
            if (item.Attribute(OpXmlFieldConts.ToolTip) != null)
            {
                mode.ToolTip = item.Attribute(OpXmlFieldConts.ToolTip).Value;
            }
            if (item.Attribute(OpXmlFieldConts.IsDeletedField) != null)
            {
                var isDeletedField = false;
                bool.TryParse(item.Attribute(OpXmlFieldConts.IsDeletedField).Value, out isDeletedField);
                mode.IsDeletedField = isDeletedField;
            }
            else
            {
                mode.IsDeletedField = false;
            }

            if (item.Attribute(OpXmlFieldConts.IsDeletedWithEmpty) != null)
            {
                // The local shares the property's name, but in a static method there is no clash;
                // the property is reached through mode.
                var IsDeletedWithEmpty = false;
                bool.TryParse(item.Attribute(OpXmlFieldConts.IsDeletedWithEmpty).Value, out IsDeletedWithEmpty);
                mode.IsDeletedWithEmpty = IsDeletedWithEmpty;
            }
            else
            {
                mode.IsDeletedWithEmpty = false;
            }

            // These exact comparisons are narrower than the Contains test in the Value setter. Any
            // other Type that merely contains "时间" gets no current-time default.
            if (mode.Type == "时间" || mode.Type == "字符串时间")
            {
                // ToLower makes the flag case-insensitive, so "True" and "TRUE" both match. Any
                // other text leaves the parsed Value in place.
                if (XmlHelper.GetXmlAttributeValue(item,OpXmlFieldConts.IsCurrentTime).ToLower() == "true")
                {
                    // Today's local date replaces Value as "yyyy-MM-dd", with literal hyphens. The
                    // setter compares it with the XML value, and if both parse to the same day,
                    // only written differently, the validation notification is skipped.
                    mode.Value = DateTime.Now.ToString("yyyy-MM-dd");
                }
            }
           
            if (item.Attribute(OpXmlFieldConts.TemplateTableId) != null)
            {
                mode.TemplateTableId = item.Attribute(OpXmlFieldConts.TemplateTableId).Value;
            }
            if (item.Attribute(OpXmlFieldConts.Remark) != null)
            {
                // Only reached when the attribute exists, so the helper is never asked for a
                // missing Remark here.
                mode.Remark = XmlHelper.GetXmlAttributeValue(item, OpXmlFieldConts.Remark);
            }
            if (item.Attribute(OpXmlFieldConts.SyncFieldName) != null)
            {
                mode.SyncFieldName = XmlHelper.GetXmlAttributeValue(item, OpXmlFieldConts.SyncFieldName);
            }
            if (item.Attribute(OpXmlFieldConts.IsCanEditAfterSync) != null)
            {
                var IsCanEditAfterSync = false;
                bool.TryParse(item.Attribute(OpXmlFieldConts.IsCanEditAfterSync).Value, out IsCanEditAfterSync);
                mode.IsCanEditAfterSync = IsCanEditAfterSync;
            }
            else
            {
                mode.IsCanEditAfterSync = false;
            }
            // The attribute is read here despite XmlIgnore. Any present attribute differs from the
            // starting null, so IsValueChange becomes true on the parsed instance.
            if (item.Attribute(OpXmlFieldConts.SelectDocumentUrl) != null)
            {
                mode.SelectDocumentUrl = item.Attribute(OpXmlFieldConts.SelectDocumentUrl).Value;
            }
            if (item.Attribute(OpXmlFieldConts.RichTextFieldLinkValue) != null)
            {
                mode.RichTextFieldLinkValue = item.Attribute(OpXmlFieldConts.RichTextFieldLinkValue).Value;
            }
            if (item.Attribute(OpXmlFieldConts.IsHtField) != null)
            {
                var IsHtField = false;
                bool.TryParse(item.Attribute(OpXmlFieldConts.IsHtField).Value, out IsHtField);
                mode.IsHtField = IsHtField;
            }
            else
            {
                mode.IsHtField = false;
            }
            // ParentId, IsSync, LinkDefaultValue, IsSelected and all the auto-properties below are
            // still at their defaults on the returned instance.
            return mode;
        }

        // Members the region parts use that this class did not hold.
        public string Key { get => Id; set => Id = value; }
        /// <summary>
        /// Auto-properties in this block raise no PropertyChanged and are not read by FormXElment.
        /// Only the forwarding members notify, and they do so under the name of the property they
        /// wrap.
        /// </summary>
        public string ProjectNumber { get; set; }
        /// <summary>
        /// Code, ID, FieldCode, ProjectCode, EleId, InfoKey and the other Id aliases share one
        /// stored string. Assigning one overwrites what every other returns.
        /// </summary>
        public string Code { get => Id; set => Id = value; }
        public string ID { get => Id; set => Id = value; }
        public string FieldCode { get => Id; set => Id = value; }
        public string TableId { get; set; }
        public string RowNumber { get; set; }
        public string ColNumber { get; set; }
        public string CellColumnNumber { get; set; }
        public string CellRowNumber { get; set; }
        public bool NeedInputConsortium { get; set; }
        public string NameCode { get; set; }
        /// <summary>
        /// An int that starts at 0, so 0 cannot be told apart from never set.
        /// </summary>
        public int HeadIndex { get; set; }
        public string ValidateIdentity { get; set; }
        public string KFlag { get; set; }
        public string ProjectCode { get => Id; set => Id = value; }
        public string EleId { get => Id; set => Id = value; }
        public bool IsWordMark { get; set; }
        /// <summary>
        /// These two names differ only in letter case but map to the same WordFieldName; C# treats
        /// them as separate members.
        /// </summary>
        public string OutBookMarkName { get => WordFieldName; set => WordFieldName = value; }
        public string OutBookmarkName { get => WordFieldName; set => WordFieldName = value; }
        public string ValidateName { get; set; }
        public bool IsSpecializedTableValue { get; set; }
        /// <summary>
        /// Starts as an empty list per instance, so it is not null unless a caller assigns null.
        /// FormXElment leaves it empty.
        /// </summary>
        public List<object> LstInfoValue { get; set; } = new List<object>();
        public int IsLht { get; set; }
        public string AcceptValue { get; set; }
        public string InfoKey { get => Id; set => Id = value; }
        public string OuterIndex { get; set; }
        public int InnerIndex { get; set; }
        public string Field { get; set; }
        public string NO { get; set; }
        public string FieldName { get => Name; set => Name = value; }
        /// <summary>
        /// Starts empty per instance, and nothing in this class adds to it.
        /// </summary>
        public List<ValidateInfo> Validata { get; set; } = new List<ValidateInfo>();
        public bool IsChanged { get; set; }
        public bool IsReadonly { get; set; }
        public bool IsNeedFill { get; set; }
        /// <summary>
        /// An int rather than a bool, so it can hold more than two states; it starts at 0. IsLht
        /// and IsAutoFill follow the same pattern.
        /// </summary>
        public int IsVisible { get; set; }
        public bool IsVerification { get; set; }
        public int IsAutoFill { get; set; }
        public int WordTableIndex { get; set; }
        public int WordRowIndex { get; set; }
        public int WordCellIndex { get; set; }
        public string DictionaryID { get => Id; set => Id = value; }
        public bool IsSpecialProject { get; set; }
        public bool NeedChangeValue { get; set; }
        public int ValidateType { get; set; }
        public string Tag { get; set; }
        public string UseTable { get; set; }
        public string Mark { get => WordFieldName; set => WordFieldName = value; }
        public string MarkName { get => WordFieldName; set => WordFieldName = value; }
        public string ItemName { get => Name; set => Name = value; }
        public string BD_FUNC_CODE { get => Id; set => Id = value; }
        public string BidderValue { get; set; }
        public string ProjectTypeCode { get; set; }
        public string Domain { get; set; }
        public string Identity { get; set; }
        public bool IsLhtData { get; set; }
        public string CatalogId { get; set; }
        /// <summary>
        /// A compile-time constant, so other assemblies embed its value when built. Changing it
        /// means rebuilding those callers.
        /// </summary>
        public const string PREFIX_JCXX = "JCXX_";
        public string NodeType { get; set; }
        /// <summary>
        /// Shared by all instances. It is unrelated to the ProjectName auto-property and the
        /// IsProjectName flag, and none of them reads it here.
        /// </summary>
        public const string PROJECT_NAME = "项目名称";
        public string Number { get; set; }
        public string BelongTable { get; set; }
        public bool IsShow { get; set; }
        /// <summary>
        /// Starts at the zero value of ProjectNumberInfoEditType and is never set in this class.
        /// </summary>
        public ProjectNumberInfoEditType EditType { get; set; }
        public string TabId { get; set; }
        public string DataSource { get; set; }
        public string FileNodeNew { get => Id; set => Id = value; }
        public string InnerId { get; set; }
        public string UniqueId { get => Id; set => Id = value; }
        public string Memo { get; set; }
        public string TableName { get; set; }
        public string IdNumber { get; set; }
        public string CheckCode { get; set; }
        /// <summary>
        /// Starts at DateTime.MinValue and is never set here.
        /// </summary>
        public DateTime GMT_CREATE { get; set; }
        public int State { get; set; }
        public string COMPANY_CODE { get; set; }
        public string FILEREPLYNO { get; set; }
        public string Grouping { get; set; }
        public string Column { get; set; }
        public bool IsAnonymousTender { get; set; }
        public string FileCode { get => Id; set => Id = value; }
        public bool IsMemory { get; set; }
        public string FormatFieldName { get => WordFieldName; set => WordFieldName = value; }
        /// <summary>
        /// Another name for Value: a write through it runs the date check, the empty check and the
        /// validation notification.
        /// </summary>
        public string Val { get => Value; set => Value = value; }
        public string DBID { get => Id; set => Id = value; }
        public string FieldID { get => Id; set => Id = value; }
        public string SBBH { get; set; }
        public string PackageName { get; set; }
        public string ExtType { get; set; }
        public string ValidIdx { get; set; }
        public bool IsLhInfo { get; set; }
        public string IdCode { get => Id; set => Id = value; }
        public int NumIndex { get; set; }
        public string ValueType { get; set; }
        public string AuditType { get; set; }
        public string AuditDescription { get; set; }
        public string PId { get; set; }
        public string OrValueWordFieldName { get; set; }
        public string OrValue { get; set; }
        public string RoleName { get; set; }
        public string Title { get => Name; set => Name = value; }
        public string Cid { get => Id; set => Id = value; }
        public bool IsLhtMember { get; set; }
        public string FieldValidateTag { get; set; }
        public string NameID { get; set; }
        public string FieldId { get => Id; set => Id = value; }
        /// <summary>
        /// Context, InfoValue, BD_FUNC_VALUE, Content and StringValue are five more names for
        /// Value. Each write runs the full Value setter, and each read returns the same text.
        /// </summary>
        public string Context { get => Value; set => Value = value; }
        public string InfoValue { get => Value; set => Value = value; }
        public string BD_FUNC_VALUE { get => Value; set => Value = value; }
        public string Content { get => Value; set => Value = value; }
        public string StringValue { get => Value; set => Value = value; }
        public string ProjectUnit { get; set; }
        public string ProjectName { get; set; }
        public string ProjectNO { get; set; }
        public string PackageNumber { get; set; }
        /// <summary>
        /// Starts empty per instance. Dictionary&lt;string, string&gt; with the default comparer
        /// treats keys as ordinal and case-sensitive, so "A" and "a" are separate entries.
        /// </summary>
        public Dictionary<string, string> TorveLorColValueDic { get; set; } = new Dictionary<string, string>();
        /// <summary>
        /// Kept as text through Value and never parsed as a number here; writes also run Value's
        /// validation hooks.
        /// </summary>
        public string BidAmount { get => Value; set => Value = value; }
        /// <summary>
        /// 特殊字符类型
        /// </summary>
        public static class SpecialCharType
        {
            /// <summary>
            /// Each constant's value is the same text as its name, so the member and the literal
            /// compare equal.
            /// </summary>
            public const string 余额权限 = "余额权限";
            public const string 金额权限 = "金额权限";
        }
        public string Budget { get; set; }
        /// <summary>
        /// Another Value alias; it shares text and notifications with Value and its other aliases.
        /// </summary>
        public string ProjectContent { get => Value; set => Value = value; }
        public string LotSectionPrice { get; set; }
        /// <summary>Id of the select field an editor set this field from (ValnoVo), and the chosen option's field.</summary>
        public string XmlSelectType { get; set; }
        /// <summary>
        /// Holds a reference to another instance, not a copy, so edits made to that instance show
        /// through here.
        /// </summary>
        public ProjectNumberInfo XmlSelectInfo { get; set; }
    }
}
