namespace FileVerification.Model
{
    using System.Windows.Media;

    /// <summary>
    /// 导入的数据内容
    /// </summary>
    public class ImportDataInfo
    {
        /// <summary>
        /// 数据项的ID
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 数据项的名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 数据项的原值
        /// </summary>
        public string OldValue { get; set; }
        /// <summary>
        /// 数据项的新值
        /// </summary>
        public string NewValue { get; set; }
        /// <summary>
        /// 标志数据项是否已经被选中
        /// </summary>
        public bool IsSelected { get; set; }
        /// <summary>
        /// 标志数据项是否可选中
        /// </summary>
        public bool IsCanSelected { get; set; }
        /// <summary>
        /// 新值的字符颜色
        /// </summary>
        public Brush NewValueForeground =>
            (OldValue ?? "") == (NewValue ?? "") ? Brushes.Black : Brushes.Red;
    }
}
