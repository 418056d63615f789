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
            XDocument doc = XDocument.Load($"{prjFile.BaseDir}/config/config.xml");
            // Both lists are cleared before loading, so a repeated call replaces entries rather
            // than appending duplicates.
            prjFile.AttachmentTypes.Clear();
            foreach (XElement element in doc.XPathSelectElements("/config/attachment_files/attachment_file_type"))
            {
                prjFile.AttachmentTypes.Add(new AttachmentFileInfo
                {
                    Idx = element.GetXmlAttributeValue("idx"),
                    FileTypeStr = element.GetXmlAttributeValue("file_type_str"),
                    FileFormat = element.GetXmlAttributeValue("file_format")
                });
            }

            XDocument doc2 = XDocument.Load($"{prjFile.BaseDir}/content/attachment_file.xml");
            prjFile.AttachmentFileInfoList.Clear();
            // The element name embeds the table id, so a null id gives "file_/file_list", which
            // matches nothing and leaves the list empty.
            XElement ele = doc2.XPathSelectElement("/attachment_files/file_" + prjFile.AttachmentFileTableId + "/file_list");
            if (ele != null)
            {
                PropertyInfo[] pros = typeof(AttachmentFileInfo).GetProperties();
                foreach (XElement xl in ele.Elements("file_node"))
                {
                    AttachmentFileInfo model = new AttachmentFileInfo();
                    foreach (PropertyInfo p in pros)
                    {
                        if (p.CanWrite)
                        {
                            // Properties marked XmlIgnore are skipped even when a matching
                            // property_ element exists in the file.
                            if (!p.CustomAttributes.Any(x => x.AttributeType ==  typeof(System.Xml.Serialization.XmlIgnoreAttribute )))
                            {
                                // Each writable property is read from a child named "property_"
                                // plus its exact name; a renamed property silently stops loading.
                                var ele2 = xl.XPathSelectElement("./property_" + p.Name + "/item");
                                if (ele2 != null)
                                {
                                    // A missing item leaves the property at its default, while a
                                    // present item is converted to the property's type.
                                    p.SetValue(model, TypeExtension.ChangeType(ele2.GetXmlAttributeValue("value"), p.PropertyType));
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
