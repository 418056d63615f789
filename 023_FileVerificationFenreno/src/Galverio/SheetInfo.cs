/*
 * Carries one sheet's settings as properties over private backing fields: a name, an existence
 * flag, several index values, a total column count, required-column arrays, parent columns, a
 * dictionary name and a list of column descriptions. No member has logic, and the empty
 * constructor leaves strings, arrays and cols null and numbers zero, so callers must fill them
 * before use.
 */
using System.Collections.Generic;

namespace FileVerification.Fenreno.Galverio
{
    public class SheetInfo
    {   /// <summary>
        /// 시트절 버퍼 변수 및 속성
        /// </summary>
        private string m_name;
        private bool m_isExist;
        private int m_countIndex;
        private int m_djIndex;
        private int m_hjIndex;
        private int m_totalcol;
        private int[] m_zb_required;
        private int[] m_zb_required2;
        private int[] m_tb_required;
        private int m_lx;
        private int[] m_parentcols;
        private int[] m_zb_not_get;
        private string m_dic;
        /// <summary>
        /// cols starts null, and nothing here creates the list, so it must be assigned before
        /// columns are added.
        /// </summary>
        private List<QDCol> m_cols;        
        public string name { get { return m_name; } set { m_name = value; } }
        public bool isExist { get { return m_isExist; } set { m_isExist = value; } }
        public int countIndex { get { return m_countIndex; } set { m_countIndex = value; } }
        public int djIndex { get { return m_djIndex; } set { m_djIndex = value; } }
        public int hjIndex { get { return m_hjIndex; } set { m_hjIndex = value; } }
        public int totalcol { get { return m_totalcol; } set { m_totalcol = value; } }
        public int[] zb_required { get { return m_zb_required; } set { m_zb_required = value; } }
        public int[] zb_required2 { get { return m_zb_required2; } set { m_zb_required2 = value; } }
        public int[] tb_required { get { return m_tb_required; } set { m_tb_required = value; } }
        /// <summary>
        /// LastIndex reads and writes m_lx, so the property and field names differ.
        /// </summary>
        public int LastIndex { get { return m_lx; } set { m_lx = value; } }
        public int[] parent_cols { get { return m_parentcols; } set { m_parentcols = value; } }
        public int[] zb_not_get { get { return m_zb_not_get; } set { m_zb_not_get = value; } }
        /// <summary>
        /// DicName reads and writes m_dic.
        /// </summary>
        public string DicName { get { return m_dic; } set { m_dic = value; } }
        public List<QDCol> cols { get { return m_cols; } set { m_cols = value; } }      
        // 생성자
        public SheetInfo()
        {
        }
    }
}
