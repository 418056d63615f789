// Names the template editor's views use (TemplateEditView, RichTextFieldEditView), written from
// their callers and the values the view models set.
namespace FileVerification.CustomTemplate
{
    /// <summary>File suffixes of the template files (TemplateEditView).</summary>
    public static class FileUtil
    {
        public const string FILE_SUFFIX_DOCX = ".docx";
        public const string FILE_TEMP_SUFFIX = ".tmp";
    }

    /// <summary>
    /// Field type names loaded as application fields: the data fields (MERGEFIELD) and the chapter
    /// title references (Ref) the template editor writes.
    /// </summary>
    public static class TemplateVariableUtil
    {
        public const string FIELD_TYPE_NAME_FILE = "MERGEFIELD";
        public const string FIELD_TYPE_NAME_TABLE = "Ref";
    }

    /// <summary>Field type names of the rich-text field editor (RichTextFieldEditView).</summary>
    public static class TXUtil
    {
        public const string TYPE_INTERNAL_DATABASE_MERGEFIELD = "MERGEFIELD";
        public const string TYPE_INTERNAL_MAILMERGE = "MAILMERGE";
    }

    /// <summary>
    /// Row kinds of the field-and-table lists: TemplateEditViewModel marks fields "3" and tables
    /// "4", RichTextFieldEditViewModel marks fields "ValidateItem" and tables "ProjectTableCode".
    /// </summary>
    public static class TemplateType
    {
        public const string WordFieldSelect = "3";
        public const string WordSplitFieldSelect = "4";
        public const string Edit = "ValidateItem";
        public const string Personality = "ProjectTableCode";
    }

    /// <summary>Field types (ValidateInfo.Type) that add their name to the inserted field.</summary>
    public static class WordFieldType
    {
        public const string DateCn = "datecn";
        public const string Table = "table";
    }
}
