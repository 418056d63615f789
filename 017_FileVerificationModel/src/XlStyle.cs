/*
 * Holds spreadsheet cell formatting (font size, bold flag, border, size, wrapping and alignments)
 * that is serialized through its data-member properties and compared by value on a subset of them.
 */
using System.Runtime.Serialization;
using FileVerification.Common;

namespace FileVerification.Model
{
    [DataContract]
    public class XlStyle
    {
        /// <summary>
        /// Unset widths start at 100, and a new instance also has a border, since HasBorder
        /// defaults to true.
        /// </summary>
        private float? width = 100;

        [DataMember]
        public float? FontSize { get; set; }
        [DataMember]
        public bool? IsBlod { get; set; }
        [DataMember]
        public bool? HasBorder { get; set; } = true;
        [DataMember]
        public float? Width {
            get {
                // A width below 10 is scaled by 100 and written back to the field, so a stored 0.8
                // reads as 80 from then on; a null width fails the comparison and is returned
                // unchanged.
                if(width< 10) {
                    width = width * 100;
                }
                return width;
            }
            set { width = value; } }
        [DataMember]
        public float? Height { get; set; }
        [DataMember]
        public bool? WrapText { get; set; }
        [DataMember]
        public WdVerticalAlignment VerticalAlignment { get; set; }
        [DataMember]
        public WdHorizontalAlignment HorizontalAlignment { get ; set; }
        public override bool Equals(object obj) {
            if (this == obj)
                return true;

            if (obj == null || !(obj is XlStyle))
                return false;

            var clone = obj as XlStyle;
            // Only font size, bold, wrapping and both alignments decide equality, so styles that
            // differ only in width, height or border count as equal.
            if(FontSize == clone.FontSize && IsBlod == clone.IsBlod && WrapText == clone.WrapText &&VerticalAlignment==clone.VerticalAlignment && HorizontalAlignment == clone.HorizontalAlignment) {
                return true;
            } else {
                return false;
            }

            
        }
        /// <summary>Alignment option of a column in the printed table: 左对齐, 居中 or 右对齐.</summary>
        public string 稿纸样式 { get; set; }
    }
}
