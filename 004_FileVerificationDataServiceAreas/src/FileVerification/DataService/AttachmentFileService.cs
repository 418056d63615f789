using System.Linq;
using System.Reflection;
using FileVerification.IDataService;
using System.Xml.Linq;
using System.Xml.XPath;
using FileVerification.Common;
using FileVerification.Model;

namespace FileVerification.DataService
{
    public class AttachmentFileService : IAttachmentFileService
    {
        public string GetAttachmentFileTableId(XElement configEle)
        {
            // Returns the table_id of the first line with is_select equal to "1", or null when
            // none is selected.
            return configEle.Elements("student_file_line").Where(t => t.GetXmlAttributeValue("is_select") == "1").Select(x => x.GetXmlAttributeValue("table_id")).FirstOrDefault();
           
        }

        public void ReadAttachmentFileList(BidderFileInfo prjFile)
        {
            XDocument doc = XDocument.Load($"{prjFile.BaseDir}config.xml");
            // Both lists are cleared before loading, so a repeated call replaces entries rather
            // than appending duplicates.
            prjFile.AttachmentTypes.Clear();
            foreach (XElement element in doc.XPathSelectElements("/*/attachment_files/attachment_file_type"))
            {
                prjFile.AttachmentTypes.Add(new AttachmentFileInfo
                {
                    Idx = element.GetXmlAttributeValue("idx"),
                    FileTypeStr = element.GetXmlAttributeValue("file_type_str"),
                    FileFormat = element.GetXmlAttributeValue("file_format")
                });
            }

            XDocument doc2 = XDocument.Load($"{prjFile.BaseDir}FileInfo.xml");
            prjFile.AttachmentFileInfoList.Clear();
            // The attachment rows are the table that BaseDataWriteService.SaveDataToXml writes under
            // the attachment table id; a null id matches nothing and leaves the list empty.
            XElement ele = doc2.XPathSelectElement("/FileVerification/TableInfoList/TableInfo[@Id='" + prjFile.AttachmentFileTableId + "']");
            if (ele != null)
            {
                PropertyInfo[] pros = typeof(AttachmentFileInfo).GetProperties();
                foreach (XElement xl in ele.Elements("TableRowInfo"))
                {
                    AttachmentFileInfo model = new AttachmentFileInfo();
                    foreach (PropertyInfo p in pros)
                    {
                        if (p.CanWrite)
                        {
                            // Properties marked XmlIgnore are skipped even when a matching
                            // cell exists in the file.
                            if (!p.CustomAttributes.Any(x => x.AttributeType ==  typeof(System.Xml.Serialization.XmlIgnoreAttribute )))
                            {
                                // Each writable property is read from the cell named after it (a
                                // null was saved as a cell without Value); a renamed property
                                // silently stops loading.
                                var ele2 = xl.XPathSelectElement("./TableCellInfo[@Name='" + p.Name + "'][@Value]");
                                if (ele2 != null)
                                {
                                    // A missing cell leaves the property at its default, while a
                                    // present one is converted to the property's type.
                                    p.SetValue(model, TypeExtension.ChangeType(ele2.GetXmlAttributeValue("Value"), p.PropertyType));
                                }
                            }
                        }
                    }
                    prjFile.AttachmentFileInfoList.Add(model);
                }
            }
        }
    }
}
