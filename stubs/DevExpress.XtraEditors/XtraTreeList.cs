// Stand-in for the DevExpress WinForms tree list that 005_ClientDLL's frmAuthList uses.
// DevExpress is not served; TreeList derives from a real System.Windows.Forms control and its
// members hold values only (it draws no rows).
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.XtraTreeList.Columns;

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListOptionsColumn
    {
        public bool ReadOnly { get; set; }
    }

    public class TreeListColumn
    {
        public TreeListColumn()
        {
            AppearanceCell = new AppearanceObject();
            AppearanceHeader = new AppearanceObject();
            OptionsColumn = new TreeListOptionsColumn();
        }

        public AppearanceObject AppearanceCell { get; private set; }
        public AppearanceObject AppearanceHeader { get; private set; }
        public TreeListOptionsColumn OptionsColumn { get; private set; }
        public string Caption { get; set; }
        public string FieldName { get; set; }
        public string Name { get; set; }
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; }
        public int Width { get; set; }
    }

    public class TreeListColumnCollection : List<TreeListColumn>
    {
    }
}

namespace DevExpress.XtraTreeList
{
    public class TreeListOptionsView
    {
        public bool ShowIndicator { get; set; }
        public bool ShowRoot { get; set; }
    }

    public class TreeList : System.Windows.Forms.Control, ISupportInitialize
    {
        public TreeList()
        {
            Columns = new TreeListColumnCollection();
            OptionsView = new TreeListOptionsView();
        }

        public TreeListColumnCollection Columns { get; private set; }
        public TreeListOptionsView OptionsView { get; private set; }
        public string ParentFieldName { get; set; }
        public object DataSource { get; set; }

        /// <summary>
        /// Does nothing here, so EndInit applies nothing deferred; DevExpress's TreeList holds back
        /// layout between BeginInit and EndInit.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
