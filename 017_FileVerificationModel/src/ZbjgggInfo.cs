/*
 * Holds one tender-result record as string properties whose setters raise PropertyChanged only
 * when the text really changes, so bound views refresh without spurious updates. Read-only derived
 * properties reformat stored values at read time: a date becomes yyyy-MM-dd, and yuan amounts are
 * divided by 10000 into two-decimal strings. The setters of their source properties also announce
 * the derived names. ToDic and ToZhongbiaoTzsDic flatten the record into label-to-value
 * dictionaries, partly through those derived properties. Date text that cannot be parsed makes the
 * date-reading members throw when they are read.
 */
using FileVerification.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace FileVerification.Model
{
    /// <summary>
    /// Every value is stored as a string, including dates, amounts and scores. Nothing is checked
    /// when a value is assigned; parsing happens only when the derived properties or the two
    /// dictionary builders read the text.
    /// </summary>
    public class ZbjgggInfo : INotifyPropertyChanged
    {
        #region 属性
        /// <summary>
        /// Backing fields start as null. The derived properties and dictionary builders use
        /// string.IsNullOrEmpty, so they treat null and "" alike.
        /// </summary>
        private string _bjbh; //标段编号   
        /// <summary>
        /// 标段编号
        /// </summary>
        public string Bjbh
        {
            get
            {
                return this._bjbh;
            }

            set
            {
                // Ordinal comparison counts null as equal to null and compares exact characters.
                // Assigning the same text again, or null over null, returns before any
                // notification. Assigning "" over null still counts as a change and raises the
                // event.
                if (string.Equals(this._bjbh, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._bjbh = value;
                // The name must match the property name exactly for bindings to refresh. Because
                // it is a literal, renaming the property means editing this string too, and the
                // same holds in every setter below.
                OnPropertyChanged("Bjbh");
            }
        }

        private string _bdh; //包段号   
        /// <summary>
        /// 包段号
        /// </summary>
        public string Bdh
        {
            get
            {
                return this._bdh;
            }

            set
            {
                if (string.Equals(this._bdh, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._bdh = value;
                OnPropertyChanged("Bdh");
            }
        }

        /// <summary>
        /// Follows the same pattern as the setters above: an ordinal equality check, then the
        /// store, then a notification under the literal property name.
        /// </summary>
        private string _zbbh; //招标编号   
        /// <summary>
        /// 招标编号
        /// </summary>
        public string Zbbh
        {
            get
            {
                return this._zbbh;
            }

            set
            {
                if (string.Equals(this._zbbh, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._zbbh = value;
                OnPropertyChanged("Zbbh");
            }
        }

        private string _zbfs; //招标方式   
        /// <summary>
        /// 招标方式
        /// </summary>
        public string Zbfs
        {
            get
            {
                return this._zbfs;
            }

            set
            {
                if (string.Equals(this._zbfs, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._zbfs = value;
                OnPropertyChanged("Zbfs");
            }
        }

        private string _wjlx; //文件类型   
        /// <summary>
        /// 文件类型
        /// </summary>
        public string Wjlx
        {
            get
            {
                return this._wjlx;
            }

            set
            {
                if (string.Equals(this._wjlx, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._wjlx = value;
                OnPropertyChanged("Wjlx");
            }
        }

        private string _zblx; //招标类型   
        /// <summary>
        /// 招标类型
        /// </summary>
        public string Zblx
        {
            get
            {
                return this._zblx;
            }

            set
            {
                if (string.Equals(this._zblx, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._zblx = value;
                OnPropertyChanged("Zblx");
            }
        }

        private string _xmmc; //项目名称   
        /// <summary>
        /// 项目名称
        /// </summary>
        public string Xmmc
        {
            get
            {
                return this._xmmc;
            }

            set
            {
                if (string.Equals(this._xmmc, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._xmmc = value;
                OnPropertyChanged("Xmmc");
            }
        }

        private string _zbr; //招 标 人
        /// <summary>
        /// 招 标 人
        /// </summary>
        public string Zbr
        {
            get
            {
                return this._zbr;
            }

            set
            {
                if (string.Equals(this._zbr, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._zbr = value;
                OnPropertyChanged("Zbr");
            }
        }

        private string _zbdl; //招标代理机构
        /// <summary>
        /// 招标代理机构
        /// </summary>
        public string Zbdl
        {
            get
            {
                return this._zbdl;
            }

            set
            {
                if (string.Equals(this._zbdl, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._zbdl = value;
                OnPropertyChanged("Zbdl");
            }
        }

        private string _zhongbr; // 中 标 人
        /// <summary>
        /// 中 标 人
        /// </summary>
        public string Zhongbr
        {
            get
            {
                return this._zhongbr;
            }

            set
            {
                if (string.Equals(this._zhongbr, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._zhongbr = value;
                OnPropertyChanged("Zhongbr");
            }
        }

        /// <summary>
        /// Kept as raw text and parsed as a date only when ZhongbrqStr, ToDic or ToZhongbiaoTzsDic
        /// reads it. ToZhongbiaoTzsDic also uses whether it is empty to decide how the amount is
        /// shown.
        /// </summary>
        private string _zhongbrq; // 中 标 日 期
        /// <summary>
        /// 中 标 日 期
        /// </summary>
        public string Zhongbrq
        {
            get
            {
                return this._zhongbrq;
            }

            set
            {
                if (string.Equals(this._zhongbrq, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._zhongbrq = value;
                OnPropertyChanged("Zhongbrq");
                // ZhongbrqStr has no setter or field of its own. This second notification is the
                // only way a binding to it learns that the underlying date changed.
                OnPropertyChanged("ZhongbrqStr");
            }
        }

        /// <summary>
        /// 中标日期  yyyy-MM-dd
        /// </summary>
        public string ZhongbrqStr
        {
            get
            {
                // A null or empty date yields "" instead of an exception, so a record with no date
                // set can still be displayed.
                if (string.IsNullOrEmpty(this.Zhongbrq)) return "";
                // Convert.ToDateTime parses with the current culture and throws FormatException
                // for text it cannot read as a date. The format keeps only the four-digit year,
                // two-digit month and two-digit day, so any time-of-day part is dropped.
                return Convert.ToDateTime(this.Zhongbrq).ToString("yyyy-MM-dd");
            }
        }

        private string _zhongbj; // 中 标 金 额（元）
        /// <summary>
        /// 中 标 金 额（元）
        /// </summary>
        public string Zhongbj
        {
            get
            {
                return this._zhongbj;
            }

            set
            {
                if (string.Equals(this._zhongbj, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._zhongbj = value;
                OnPropertyChanged("Zhongbj");
                // ZhongbjMillion is computed from this value, so its name is raised here as well.
                OnPropertyChanged("ZhongbjMillion");
            }
        }
        /// <summary>
        /// Stored independently of Zhongbj. Setting one never updates or notifies the other, so the
        /// two can drift apart if only one is assigned.
        /// </summary>
        private string _zhongbjDx; // 中标价大写
        /// <summary>
        /// 中标价大写
        /// </summary>
        public string ZhongbjDx
        {
            get
            {
                return this._zhongbjDx;
            }

            set
            {
                if (string.Equals(this._zhongbjDx, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._zhongbjDx = value;
                OnPropertyChanged("ZhongbjDx");

            }
        }
        /// <summary>
        /// 中标价格（万元）
        /// </summary>
        public string ZhongbjMillion
        {
            get
            {
                // Null or empty gives "". ToDic relies on this to substitute "-" after testing the
                // derived value with string.IsNullOrEmpty.
                if (string.IsNullOrEmpty(this.Zhongbj))
                    return "";
                // Divides the yuan figure by 10000 in decimal arithmetic and formats it with two
                // decimals. For example, "1234567" becomes 123.4567 and then "123.46". Converting
                // the non-empty text is left entirely to Helper.ToDecimal.
                return (Helper.ToDecimal(this.Zhongbj) / 10000).ToString("F2");
            }
        }
        private string _xmfzr; // 项目负责人姓名
        /// <summary>
        /// 项目负责人姓名
        /// </summary>
        public string Xmfzr
        {
            get
            {
                return this._xmfzr;
            }

            set
            {
                if (string.Equals(this._xmfzr, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._xmfzr = value;
                OnPropertyChanged("Xmfzr");
            }
        }

        /// <summary>
        /// No format or length check is applied; any string is stored exactly as given.
        /// </summary>
        private string _xmfzrIdNo; // 项目负责人身份证号
        /// <summary>
        /// 项目负责人身份证号
        /// </summary>
        public string XmfzrIdNo
        {
            get
            {
                return this._xmfzrIdNo;
            }

            set
            {
                if (string.Equals(this._xmfzrIdNo, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._xmfzrIdNo = value;
                OnPropertyChanged("XmfzrIdNo");
            }
        }

        private string _xmfzrZch; // 项目负责人职（执）业注册编号（证书编号）
        /// <summary>
        /// 项目负责人职（执）业注册编号（证书编号）
        /// </summary>
        public string XmfzrZch
        {
            get
            {
                return this._xmfzrZch;
            }

            set
            {
                if (string.Equals(this._xmfzrZch, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._xmfzrZch = value;
                OnPropertyChanged("XmfzrZch");
            }
        }

        private string _jsfzr; // 建设单位法定代表人
        /// <summary>
        /// 建设单位法定代表人
        /// </summary>
        public string Jsfzr
        {
            get
            {
                return this._jsfzr;
            }

            set
            {
                if (string.Equals(this._jsfzr, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._jsfzr = value;
                OnPropertyChanged("Jsfzr");
            }
        }

        private string _aqfzr; // 建设单位本项目安全生产第一负责人
        /// <summary>
        /// 建设单位本项目安全生产第一负责人
        /// </summary>
        public string Aqfzr
        {
            get
            {
                return this._aqfzr;
            }

            set
            {
                if (string.Equals(this._aqfzr, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._aqfzr = value;
                OnPropertyChanged("Aqfzr");
            }
        }

        //综合评审法评价
        private string _zlje; //质量分

        /// <summary>
        /// 质量分
        /// </summary>
        public string Zlje
        {
            get
            {
                return this._zlje;
            }

            set
            {
                if (string.Equals(this._zlje, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._zlje = value;
                OnPropertyChanged("Zlje");
                // ZljeMillion is derived from Zlje, so both names are raised on each real change.
                OnPropertyChanged("ZljeMillion");
            }
        }
        /// <summary>
        /// 质量分（万元）
        /// </summary>
        public string ZljeMillion
        {
            get
            {
                if (string.IsNullOrEmpty(this.Zlje))
                    return "";
                // Applies the same yuan-to-ten-thousands conversion as ZhongbjMillion to Zlje. For
                // example, "850000" gives 85 and then "85.00".
                return (Helper.ToDecimal(this.Zlje) / 10000).ToString("F2");
            }
        }


        private string _zgj; //综合报价得分（元）
        /// <summary>
        /// 综合报价得分（元）
        /// </summary>
        public string Zgj
        {
            get
            {
                return this._zgj;
            }

            set
            {
                if (string.Equals(this._zgj, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._zgj = value;
                OnPropertyChanged("Zgj");
                // ZgjMillion is derived from Zgj, so a binding to it refreshes only because of
                // this call.
                OnPropertyChanged("ZgjMillion");
            }
        }
        /// <summary>
        /// 综合报价得分（万元）
        /// </summary>
        public string ZgjMillion
        {
            get
            {
                if (string.IsNullOrEmpty(this.Zgj))
                    return "";
                // Same division by 10000 with two decimals. For example, "25000" gives 2.5 and
                // then "2.50"; empty input gives "".
                return (Helper.ToDecimal(this.Zgj) / 10000).ToString("F2");
            }
        }
        private string _zygczgj; //中标综合报价得分（元）
        /// <summary>
        /// 中标综合报价得分（元）
        /// </summary>
        public string Zygczgj
        {
            get
            {
                return this._zygczgj;
            }

            set
            {
                if (string.Equals(this._zygczgj, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._zygczgj = value;
                OnPropertyChanged("Zygczgj");
                // ZygczgjMillion is derived from this value, so its name is announced here too.
                OnPropertyChanged("ZygczgjMillion");
            }
        }
        /// <summary>
        /// 中标综合报价得分（万元）
        /// </summary>
        public string ZygczgjMillion
        {
            get
            {
                if (string.IsNullOrEmpty(this.Zygczgj))
                    return "";
                // Same conversion again. For example, "1005000" gives 100.5 and then "100.50".
                // ToDic shows this result without any unit suffix.
                return (Helper.ToDecimal(this.Zygczgj) / 10000).ToString("F2");
            }
        }
        /// <summary>
        /// Unlike the neighbouring score values, this one has no derived ten-thousands form and
        /// appears in neither dictionary.
        /// </summary>
        private string _zzs; //中标综合总分
        /// <summary>
        /// 中标综合总分
        /// </summary>
        public string Zzs
        {
            get
            {
                return this._zzs;
            }

            set
            {
                if (string.Equals(this._zzs, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._zzs = value;
                OnPropertyChanged("Zzs");
            }
        }

        private string _aqfhwmsgf; //安全防护、文明施工措施费（元）
        /// <summary>
        /// 安全防护、文明施工措施费（元）
        /// </summary>
        public string Aqfhwmsgf
        {
            get
            {
                return this._aqfhwmsgf;
            }

            set
            {
                if (string.Equals(this._aqfhwmsgf, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._aqfhwmsgf = value;
                OnPropertyChanged("Aqfhwmsgf");
            }
        }

        private string _rgfZe; //人工费总额（元）
        /// <summary>
        /// 人工费总额（元）
        /// </summary>
        public string RgfZe
        {
            get
            {
                return this._rgfZe;
            }

            set
            {
                if (string.Equals(this._rgfZe, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._rgfZe = value;
                OnPropertyChanged("RgfZe");
            }
        }

        /// <summary>
        /// Held as plain text; nothing in this class parses or reformats it, unlike Zhongbrq.
        /// </summary>
        private string _zbjgScSj; //招标结果上传时间
        /// <summary>
        /// 招标结果上传时间
        /// </summary>
        public string ZbjgScSj
        {
            get
            {
                return this._zbjgScSj;
            }

            set
            {
                if (string.Equals(this._zbjgScSj, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._zbjgScSj = value;
                OnPropertyChanged("ZbjgScSj");
            }
        }

        private string _zbFddbr; // 中标单位法定代表人（负责人）
        /// <summary>
        /// 中标单位法定代表人（负责人）
        /// </summary>
        public string ZbFddbr
        {
            get
            {
                return this._zbFddbr;
            }

            set
            {
                if (string.Equals(this._zbFddbr, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._zbFddbr = value;
                OnPropertyChanged("ZbFddbr");
            }
        }

        /// <summary>
        /// Holds text only; the class never opens or reads any file itself.
        /// </summary>
        private string _gclqdFile; //工程量清单
        /// <summary>
        /// 工程量清单
        /// </summary>
        public string GclqdFile
        {
            get
            {
                return this._gclqdFile;
            }

            set
            {
                if (string.Equals(this._gclqdFile, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._gclqdFile = value;
                OnPropertyChanged("GclqdFile");
            }
        }

        /// <summary>
        /// Separate from TemplateName. Only TemplateName influences what ToDic produces.
        /// </summary>
        private string _templateType; //校验的模板类型
        /// <summary>
        /// 校验的模板类型
        /// </summary>
        public string TemplateType
        {
            get
            {
                return this._templateType;
            }

            set
            {
                if (string.Equals(this._templateType, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._templateType = value;
                OnPropertyChanged("TemplateType");
            }
        }

        private string _zbtzsFileName; //招标通知书文件名称
        /// <summary>
        /// 招标通知书文件名称
        /// </summary>
        public string ZbtzsFileName
        {
            get
            {
                return this._zbtzsFileName;
            }

            set
            {
                if (string.Equals(this._zbtzsFileName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._zbtzsFileName = value;
                OnPropertyChanged("ZbtzsFileName");
            }
        }

        private string _qdFileName; //清单文件名称
        /// <summary>
        /// 清单文件名称
        /// </summary>
        public string QdFileName
        {
            get
            {
                return this._qdFileName;
            }

            set
            {
                if (string.Equals(this._qdFileName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._qdFileName = value;
                OnPropertyChanged("QdFileName");
            }
        }

        private string _zhongbiaoFileName; //中标结果通知书文件名称
        /// <summary>
        /// 中标结果通知书文件名称
        /// </summary>
        public string ZhongbiaoFileName
        {
            get
            {
                return this._zhongbiaoFileName;
            }

            set
            {
                if (string.Equals(this._zhongbiaoFileName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._zhongbiaoFileName = value;
                OnPropertyChanged("ZhongbiaoFileName");

            }
        }

        private string _ygjjQdFileName; //预估价清单文件名称
        /// <summary>
        /// 预估价清单文件名称
        /// </summary>
        public string YgjjQdFileName
        {
            get
            {
                return this._ygjjQdFileName;
            }

            set
            {
                if (string.Equals(this._ygjjQdFileName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._ygjjQdFileName = value;
                OnPropertyChanged("YgjjQdFileName");
            }
        }


        /// <summary>
        /// The expression-bodied getter returns the field exactly as the block-bodied getters above
        /// do.
        /// </summary>
        private string _ygjjQdFileStr; //预估价清单

        /// <summary>
        /// 预估价清单
        /// </summary>
        public string YgjjQdFileStr
        {
            get => _ygjjQdFileStr;
            set
            {
                if (string.Equals(this._ygjjQdFileStr, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._ygjjQdFileStr = value;
                OnPropertyChanged("YgjjQdFileStr");
            }
        }


        /// <summary>
        /// Kept as a string; no Guid parsing or format check is applied.
        /// </summary>
        private string _projectPackageItemguid; //标段Guid
        /// <summary>
        /// 标段Guid
        /// </summary>
        public string ProjectPackageItemguid
        {
            get
            {
                return this._projectPackageItemguid;
            }

            set
            {
                if (string.Equals(this._projectPackageItemguid, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._projectPackageItemguid = value;
                OnPropertyChanged("ProjectPackageItemguid");
            }
        }

        private string _zhongbiaoXfl; //社会信用码
        /// <summary>
        /// 社会信用码
        /// </summary>
        public string ZhongbiaoXfl
        {
            get
            {
                return this._zhongbiaoXfl;
            }

            set
            {
                if (string.Equals(this._zhongbiaoXfl, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._zhongbiaoXfl = value;
                OnPropertyChanged("ZhongbiaoXfl");
            }
        }

        /// <summary>
        /// ToDic compares this value with ZbjggEnum.Generic.GetDescription() using string equality,
        /// which is ordinal. It must match that description exactly, including case and spacing, to
        /// select the raw-amount branch; null never matches a non-null description.
        /// </summary>
        private string _templateName; //模板名称
        /// <summary>
        /// 模板名称
        /// </summary>
        public string TemplateName
        {
            get
            {
                return this._templateName;
            }

            set
            {
                if (string.Equals(this._templateName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._templateName = value;
                OnPropertyChanged("TemplateName");
            }
        }
        #endregion

        /// <summary>
        /// The field: target applies NonSerialized to the compiler-generated delegate field behind
        /// the event. Binary serialization of a record then skips its subscribers instead of trying
        /// to serialize them.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Protected so derived classes can raise notifications with a prebuilt args object, or for
        /// names this class does not announce itself.
        /// </summary>
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Copying the delegate to a local first means a subscriber removed between the null
            // check and the call cannot cause a NullReferenceException.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, eventArgs);
        }

        /// <summary>
        /// Every setter goes through this overload, which allocates a new args object for each
        /// notification.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 转换成字典
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> ToDic()
        {
            // Builds a fresh dictionary on each call, so later edits to the record do not change a
            // dictionary already returned. All keys are distinct literals, so no Add call throws
            // for a duplicate.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // Most entries replace a null or empty value with "-". The date entry and the
            // generic-template price entry are the exceptions and may carry null or "".
            dic.Add("投标人", string.IsNullOrEmpty(Bjbh) ? "-" : Bjbh);
            dic.Add("标段号", string.IsNullOrEmpty(Bdh) ? "-" : Bdh);
            dic.Add("招标编号", string.IsNullOrEmpty(Zbbh) ? "-" : Zbbh);
            dic.Add("招标方式", string.IsNullOrEmpty(Zbfs) ? "-" : Zbfs);
            dic.Add("招标类型", string.IsNullOrEmpty(Zblx) ? "-" : Zblx);
            dic.Add("项目名称", string.IsNullOrEmpty(Xmmc) ? "-" : Xmmc);
            dic.Add("招标人", string.IsNullOrEmpty(Zbr) ? "-" : Zbr);
            dic.Add("招标代理机构", string.IsNullOrEmpty(Zbdl) ? "-" : Zbdl);
            dic.Add("中标人", string.IsNullOrEmpty(Zhongbr) ? "-" : Zhongbr);
            // A non-empty date is normalized the same way as ZhongbrqStr and throws
            // FormatException if it cannot be parsed.
            if (!string.IsNullOrEmpty(Zhongbrq))
            {
                dic.Add("中标日期", Convert.ToDateTime(Zhongbrq).ToString("yyyy-MM-dd"));
            }
            else
            {
                // When the date is empty, the raw value (null or "") is stored rather than "-", so
                // callers can receive null for this key.
                dic.Add("中标日期", Zhongbrq);
            }
            // Picks how the price is shown by comparing TemplateName with the generic template's
            // description text.
            if (TemplateName== ZbjggEnum.Generic.GetDescription())
            {
                // Generic template: the raw yuan text is used as is, with no "万" suffix and no "-"
                // substitution, so the value may be null or "".
                dic.Add("中标价格", Zhongbj);
            }
            else
            {
                // Other templates show the amount in ten-thousands plus the "万" suffix. For
                // example, Zhongbj "1234567" gives "123.46万", and an empty Zhongbj gives "-".
                dic.Add("中标价格", string.IsNullOrEmpty(ZhongbjMillion) ? "-" : ZhongbjMillion + "万");
            }
            
            dic.Add("项目负责人", string.IsNullOrEmpty(Xmfzr) ? "-" : Xmfzr);
            // These three score entries show the ten-thousands strings without the "万" suffix used
            // for the price entry.
            dic.Add("质量得分", string.IsNullOrEmpty(ZljeMillion) ? "-" : ZljeMillion);//暂时都显示值（万元）
            dic.Add("综合报价得分", string.IsNullOrEmpty(ZgjMillion) ? "-" : ZgjMillion);//暂时都显示值（万元）
            dic.Add("中标综合报价得分", string.IsNullOrEmpty(ZygczgjMillion) ? "-" : ZygczgjMillion);//暂时都显示值（万元）
            return dic;
        }

        /// <summary>
        /// 转换成字典 招标通知书中出现的是：投标报价 ，中标价格两个
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> ToZhongbiaoTzsDic()
        {
            // Unlike ToDic, values are copied without "-" substitution, so entries can hold null
            // or "". The keys are distinct, so Add never throws for a duplicate.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("项目名称", Xmmc);
            dic.Add("招标人", Zbr);
            dic.Add("招标代理机构", Zbdl);
            dic.Add("中标人", Zhongbr);
            decimal zbj;
            // The amount appears in ten-thousands only when the date is non-empty and Zhongbj
            // parses as a decimal under the current culture; otherwise the raw text is used. For
            // example, with a date set and Zhongbj "500000" the entry is "50.00万", and with no
            // date it is "500000".
            if (!string.IsNullOrEmpty(Zhongbrq) && decimal.TryParse(Zhongbj, out zbj))
            {
                // The parsed zbj value is not used here; the text comes from ZhongbjMillion, which
                // converts Zhongbj again through Helper.ToDecimal.
                dic.Add("中标价格", ZhongbjMillion + "万");
            }
            else
            {
                dic.Add("中标价格", Zhongbj);
            }
            if (!string.IsNullOrEmpty(Zhongbrq))
            {
                // Same normalization as ZhongbrqStr, so a non-empty date that cannot be parsed
                // throws FormatException before the dictionary is returned.
                dic.Add("发出中标通知书的日期", Convert.ToDateTime(Zhongbrq).ToString("yyyy-MM-dd"));
            }
            else
            {
                // An empty date is passed through unchanged, so this key may map to null or "".
                dic.Add("发出中标通知书的日期", Zhongbrq);
            }
            // Fixed text added on every call; no property of the record feeds this entry.
            dic.Add("决标时间", "尚未上传");
            return dic;
        }
    }
}
