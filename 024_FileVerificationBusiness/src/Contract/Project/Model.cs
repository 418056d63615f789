/*
 * Plain data types that hold only auto-implemented properties and have no behaviour of their own,
 * so each value is whatever a caller assigns, and string, list and array members start as null.
 * SJxTable_Info nests a table: its rowdata list holds SJxTable_Row objects, and each of those
 * holds a Cells list of SJxTable_Cell. Table_Cell has the same six string properties as
 * SJxTable_Cell but is a separate type, so one cannot be put where the other is expected. The
 * remaining classes are flat records of file, unit, signature-placement and byte-range values.
 */
using System;
using System.Collections.Generic;

namespace Contract.Project
{
    public class Table_Cell
    {

        //表格表头字段
        public string coltite
        {
            get;
            set;
        }


        public string colcode
        {
            get;
            set;
        }


        public string colkey
        {
            get;
            set;
        }


        public string colbzdesc
        {
            get;
            set;
        }

        //类型
        public string coltyper
        {
            get;
            set;
        }

        // 传参值
        public string colvalue
        {
            get;
            set;
        }

    }

    /// <summary>
    /// Start, End and Size are strings rather than numbers, so any offset arithmetic needs parsing
    /// first, and nothing here ties the length of Range to Size or keeps Start at or before End.
    /// </summary>
    public class RangeStream
    {
        public string Start
        {
            get;
            set;
        }

        public string End
        {
            get;
            set;
        }

        public string Size
        {
            get;
            set;
        }

        public byte[] Range
        {
            get;
            set;
        }
    }

    public class SJxTable_Cell
    {

        //表格表头字段
        public string coltite
        {
            get;
            set;
        }


        public string colcode
        {
            get;
            set;
        }


        public string colkey
        {
            get;
            set;
        }


        public string colbzdesc
        {
            get;
            set;
        }

        //类型
        public string coltyper
        {
            get;
            set;
        }

        // 传参值
        public string colvalue
        {
            get;
            set;
        }

    }


    public class SJxTable_Row
    {
        /// <summary>
        /// Cells is null until a caller assigns a list, so code that loops over it must allow for a
        /// null as well as an empty list.
        /// </summary>
        public List<SJxTable_Cell> Cells { get; set; }
    }

    public class SJxTable_Info
    {
        /// <summary>
        /// rowdata is null until assigned, in the same way as Cells on each row.
        /// </summary>
        public List<SJxTable_Row> rowdata { get; set; }
    }

    
    /// <summary>
    /// No range is enforced on pageindex or the two float coordinates, so a negative or out-of-page
    /// value is stored as given.
    /// </summary>
    public class signmodel
    {   
        //单位代码
        public string UnitCode
        {
            get;
            set;
        }


        //类型
        public string SignType
        {
            get;
            set;
        }


        //页码
        public int pageindex { get; set; }

        //x坐标位置
        public float x_position { get; set; }

        //y坐标位置
        public float y_position { get; set; }
    }

    /// <summary>
    /// CaseNumber and FileNo appear here and on FileModel with the same string type.
    /// </summary>
    public class cbrfbrModel
    {
        public string CaseNumber
        {
            get;
            set;
        }

        public string FileNo
        {
            get;
            set;
        }


        //合同类别
        public string ContractType
        {
            get;
            set;
        }

        //单位ID
        public double Dwid
        {
            get;
            set;
        }

        //单位代码
        public string UnitCode
        {
            get;
            set;
        }

        //单位名称
        public string UnitName
        {
            get;
            set;
        }

        //营业执照号
        public string LicenseNumber
        {
            get;
            set;
        }

        //人员类型
        public string PersonType
        {
            get;
            set;
        }

        //法定代表人
        public string LegalRepresentative
        {
            get;
            set;
        }
    }

    /// <summary>
    /// chapterIndex is a string, so comparing or sorting these values orders them as text, not as
    /// numbers, unless they are parsed first.
    /// </summary>
    public class YCModel
    {
        //章节索引
        public string chapterIndex
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 业务记录的文档信息
    /// </summary>
    public class FileModel
    {
        //记录Id
        public decimal FileId
        {
            get;
            set;
        }


        public string CaseNumber
        {
            get;
            set;
        }


        public string FileNo
        {
            get;
            set;
        }
        //文件类别
        public string FileCategory
        {
            get;
            set;
        }
        /// <summary>
        /// 批注附件
        /// </summary>
        public string Pdfid
        {
            get;
            set;
        }

        //工程id
        public decimal? ProjectId
        {
            get;
            set;
        }

        /// <summary>
        /// Pbid, like ProjectId, is a nullable decimal, so null means no value was set and is
        /// distinct from zero, while FileId is a plain decimal that defaults to 0.
        /// </summary>
        public decimal? Pbid
        {
            get;
            set;
        }
    }
}
