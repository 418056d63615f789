/*
 * Holds four strings for one list row, id, code, title and description, each behind a getter and
 * setter pair. EntryListBox reads the title, code and description when it paints a row.
 */
namespace Models
{
    class ListEntry
    {
        public string GetId()
        {
            return id;
        }
        
        public void SetId(string value)
        {
            id = value;
        }
        
        public string GetCode()
        {
            return code;
        }
        
        public void SetCode(string value)
        {
            code = value;
        }
        
        public string GetTitle()
        {
            return title;
        }
        
        public void SetTitle(string value)
        {
            title = value;
        }
        
        public string GetDescription()
        {
            return description;
        }
        
        public void SetDescription(string value)
        {
            description = value;
        }

        /// <summary>
        /// The constructor assigns through the setters without checks, so null values are stored as
        /// they are.
        /// </summary>
        public ListEntry(string id, string code, string title, string description)
        {
            SetId(id);
            SetCode(code);
            SetTitle(title);
            SetDescription(description);
        }

        private string id;

        private string code;

        private string title;

        private string description;
    }
}
