/*
 * Builds and checks a person's project records from a Word document and collects the attachment
 * files in a folder. ProjectNumberGenerate drives the main path: ReadPersonProjectFromXml turns
 * the document's root elements into name, value and field records, and ReadValidateInfoFromXml
 * loads the template's common items with their Id, size and required flag. The records then take
 * Ids from the template by name, template items the document lacks are added with empty values,
 * and the list is sorted by Id and passed to CheckAcademicInfo. The checks in
 * ProjectNumberGenerate log an error and return null rather than throwing. AttachmentInfoGenerate
 * separately gathers twelve attachment entries and returns null if any came back with type Null.
 */
using System.Collections.Generic;
using System.Linq;
using FileVerification.IDataService;
using FileVerification.Model;
using System.Xml;
using System.Data;
using System;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using System.IO;
using Str = iAnwERRnQUPQ1Ygk4V;

namespace FileVerification.DataService.Areas.Jaltalin
{
    public partial class DataGenerateService_Jaltalin : IDataGenerateService
    {
        /// <summary>
        /// Calls FindAttachmentFileInfo once per attachment type, so the list always holds twelve
        /// entries in the order of these calls.
        /// </summary>
        public List<AttachmentFileInfo> AttachmentInfoGenerate(string folder)
        {
            List<AttachmentFileInfo> filesInfo = new List<AttachmentFileInfo>();

            AttachmentFileInfo info8 = FindAttachmentFileInfo(folder, AttachmentType.AttachmentReceptionMeetPerson);
            filesInfo.Add(info8);

            AttachmentFileInfo info9 = FindAttachmentFileInfo(folder, AttachmentType.AttachmentProjectStatus);
            filesInfo.Add(info9);

            AttachmentFileInfo info10 = FindAttachmentFileInfo(folder, AttachmentType.AttachmentUniversityGraduateMentor);
            filesInfo.Add(info10);

            AttachmentFileInfo info11 = FindAttachmentFileInfo(folder, AttachmentType.AttachmentIntelligenceFileDelivery);
            filesInfo.Add(info11);

            AttachmentFileInfo info12 = FindAttachmentFileInfo(folder, AttachmentType.AttachmentProjectManagerLetter);
            filesInfo.Add(info12);

            AttachmentFileInfo info13 = FindAttachmentFileInfo(folder, AttachmentType.AttachmentProjectManagerLeackLetter);
            filesInfo.Add(info13);

            AttachmentFileInfo info14 = FindAttachmentFileInfo(folder, AttachmentType.AttachmentApplicationThesisEmailPrint);
            filesInfo.Add(info14);

            AttachmentFileInfo info15 = FindAttachmentFileInfo(folder, AttachmentType.AttachmentCommitmentLetter);
            filesInfo.Add(info15);

            AttachmentFileInfo info16 = FindAttachmentFileInfo(folder, AttachmentType.AttachmentIdCardBackPhoto);
            filesInfo.Add(info16);

            AttachmentFileInfo info17 = FindAttachmentFileInfo(folder, AttachmentType.AttachmentIdCardPositivePhoto);
            filesInfo.Add(info17);

            AttachmentFileInfo info18 = FindAttachmentFileInfo(folder, AttachmentType.AttachmentIntelligenceLicensed);
            filesInfo.Add(info18);

            AttachmentFileInfo info19 = FindAttachmentFileInfo(folder, AttachmentType.AttachmentNationalIntelligenceWorkPlan);
            filesInfo.Add(info19);
            // An entry whose FileType is Null marks a type that was not found. Every such entry is
            // logged and the whole result becomes null, so a caller gets either all twelve entries
            // or nothing.
            if (filesInfo.Any(x => x.FileType == AttachmentType.Null))
            {
                Log.Error("下列文件所属附件类型没找到,请查看当前文件夹下docx文件是否存在且为前装好个人信息文件");
                var m = filesInfo.Where(x => x.FileType == AttachmentType.Null).ToList();
                foreach (var m1 in m)
                {
                    // Only the file-name part of LocalFullPath is written to the log.
                    Log.ErrorMessage(Path.GetFileName(m1.LocalFullPath));
                }
                return null;
            }
            return filesInfo;
        }

        /// <summary>
        /// Returns the value of the field whose name matches the Str lookup, but only if such a
        /// field exists with a value other than the second Str value; otherwise null. The document
        /// is read and parsed twice, once for the check and once for the fetch.
        /// </summary>
        public string GetWordGraduationDateFormat(string path)
        {
            if (ReadPersonProjectFromXml(path).FirstOrDefault(x => x.Name == Str.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(100358) && x.Value != Str.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(10912)) != null)
            {
                return ReadPersonProjectFromXml(path).First(x => x.Name == Str.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(100358)).Value;
            }
            return null;
        }

        public List<ProjectNumberInfo> ProjectNumberGenerate(string path)
        {
            List<ProjectNumberInfo> basesInfo = ReadPersonProjectFromXml(path);
            List<ValidateInfo> validInfo = ReadValidateInfoFromXml(CommonTemplate.ValidationTemplate);

            if (basesInfo == null)
            {
                Log.Error("读取‘表一论文核心信息’时出错，CommonTemplate.FixContentWordTemplate设置路径为" + CommonTemplate.FixContentWordTemplate);
                return null;
            }
            if (validInfo == null)
            {
                Log.Error("读取‘校验模板’时出错，CommonTemplate.ValidationTemplate设置路径为" + CommonTemplate.ValidationTemplate);
                return null;
            }

            // Each 表一个人信息 node in xmlDoc gives the value of its attribute named by the Str lookup;
            // First throws if a node lacks that attribute. Each value must match some record's
            // WordFieldName, or the result is null.
            foreach (var codeAttrib in xmlDoc.SelectNodes(@"/配置文件/表一个人信息").OfType<XmlNode>().Select(x => x.Attributes.OfType<XmlAttribute>().First(y => y.Name == Str.fTmgtiZ5PTSCXje6f.CcsbAkmFs7(17169))))
            {
                if (basesInfo.FirstOrDefault(x => x.WordFieldName == codeAttrib.Value) == null)
                {
                    Log.Error("请注意当前上传数据项没有xml模板，需要运行开发人员编写xml模板");
                    return null;
                }
            }

            // Ids are copied from the first template item with the same name. A single record
            // whose name is not in the template rejects the whole result.
            foreach (var info in basesInfo)
            {
                ValidateInfo valid = validInfo.FirstOrDefault(v => v.Name == info.Name);
                if (valid != null)
                {
                    info.Id = valid.Id;
                }
                else
                {
                    Log.Error("'" + info.Name + "'删减该项或需要修改相关代码");
                    return null;
                }
            }


            // Adds template items the document lacks, with an empty Value. For example, with
            // template Ids 1, 2 and 3 and document records that received 1 and 3, an Id 2 entry is
            // added and the sort gives 1, 2, 3. CheckAcademicInfo then fails on that empty value
            // unless its name is one of the three exempt names.
            foreach (var valid in validInfo)
            {
                if (basesInfo.FirstOrDefault(a => a.Id == valid.Id) == null)
                {
                    basesInfo.Add(new ProjectNumberInfo() { Id = valid.Id, Name = valid.Name, Value = "" });
                }
            }
            basesInfo = basesInfo.OrderBy(x => x.Id).ToList();
            if (CheckAcademicInfo(basesInfo))
            {
                return basesInfo;
            }
            else
            {
                return null;
            }
        }

        //从Xml中读取论文信息
        private List<ProjectNumberInfo> ReadPersonProjectFromXml(string path)
        {
            // Walks the direct children of the root element. For each element with attributes, the
            // inner loop adds a record for every attribute whose value equals the first
            // attribute's value. The first attribute always matches, so each such element gives at
            // least one record. For example, attributes a="x" b="y" c="x" give two equal records.
            List<ProjectNumberInfo> db = new List<ProjectNumberInfo>();
            var xmlProvider = new XmlProvider();
            if (xmlProvider.LoadXmlFromWord(path))
            {
                foreach (XmlElement elem in xmlProvider.xmlDoc.DocumentElement)
                {
                    if (elem.Attributes.Count > 0)
                    {
                        foreach (XmlAttribute element in elem.Attributes)
                        {
                            if (element != null)
                            {
                                ProjectNumberInfo model = new ProjectNumberInfo();
                                string para = elem.Attributes[0].Value;
                                if (para == element.Value)
                                {
                                    model.Name = elem.Name;
                                    model.Value = elem.InnerText;
                                    model.WordFieldName = elem.Attributes[0].Value;
                                    db.Add(model);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Null, unlike an empty list, tells callers the Word document could not be loaded.
                return null;
            }
            return db;
        }

        private List<ValidateInfo> ReadValidateInfoFromXml(string path)
        {
            List<ValidateInfo> db = new List<ValidateInfo>();
            var xmlProvider = new XmlProvider();
            // XmlDocument.Load throws if the file is missing or is not well-formed XML.
            xmlProvider.ValidateXmlDoc.Load(path);
            // Attributes are read by position: the first is the name, the second the width, the
            // third the height. The inner loop runs once per attribute, so a node with three
            // attributes adds three equal records. Name lookups elsewhere take the first of them.
            foreach (XmlNode node in xmlProvider.ValidateXmlDoc.SelectNodes(@"/校验模板/公共项"))
            {
                if (node.Attributes.Count > 0)
                {
                    foreach (XmlAttribute element in node.Attributes)
                    {
                        if (element != null)
                        {
                            ValidateInfo model = new ValidateInfo();
                            model.Name = node.Attributes[0].Value;
                            // Int32.Parse throws if width or height is not an integer.
                            model.Width = Int32.Parse(node.Attributes[1].Value);
                            model.Height = Int32.Parse(node.Attributes[2].Value);
                            foreach (XmlNode item in node.ChildNodes)
                            {
                                if (item.Name == Str.B4RyNyZkmmWIMukw.CcsbAkmFs7(7006))
                                {
                                    // Id stays 0 when the node has no child with this name.
                                    model.Id = Int32.Parse(item.Attributes[0].Value);
                                }
                                else if (item.Name == Str.iGxvQxk3xAQyltNE.CcsbAkmFs7(41489))
                                {
                                    // Required is true only when the child's first attribute
                                    // equals the Str value exactly.
                                    model.Required = item.Attributes[0].Value == Str.fTmgtiZ5PTSCXje6f.CcsbAkmFs7(3423) ? true : false;
                                }
                            }
                            db.Add(model);
                        }
                    }
                }
            }
            return db;
        }

        //审核xml文档中的项目维护是否完整
        private bool CheckAcademicInfo(List<ProjectNumberInfo> baseInfo)
        {
            // A blank or whitespace Value fails the check unless the record's name is one of the
            // three Str-looked-up names. The first failure is logged and stops the check.
            foreach (var info in baseInfo)
            {
                if (string.IsNullOrWhiteSpace(info.Value))
                {
                    if (info.Name == Str.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(100503) || info.Name == Str.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(100544) || info.Name == Str.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(100561))
                    { continue; }
                    Log.Error("La información del expediente del estudiante es incompleta, por favor revise el archivo clasificación de la información del estudiante (名字：" + info.Name);
                    return false;
                }
            }

            // Reloads the template from disk and looks up one item by name. If the item is absent,
            // the check fails.
            ValidateInfo validate = ReadValidateInfoFromXml(CommonTemplate.ValidationTemplate).FirstOrDefault(x => x.Name == Str.H2zXB7PC2D4ogqOY.CcsbAkmFs7(9026));
            if (validate == null)
            {
                Log.Error("读取‘校验模板’时出错，CommonTemplate.ValidationTemplate设置路径为" + CommonTemplate.ValidationTemplate);
                return false;
            }
            if (validate.Required)
            {
                // First throws InvalidOperationException if no record has the name
                // GetWordGraduationDateFormat looks for; otherwise the method goes on to return
                // true.
                ProjectNumberInfo graduationDate = baseInfo.First(x => x.Name == Str.kmsEaUhWlbjJUTPVq2.CcsbAkmFs7(100358));
            }
            return true;
        }
    }
}
