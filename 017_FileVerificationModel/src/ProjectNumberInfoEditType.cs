namespace FileVerification.Model
{
    /// <summary>
    /// 工程信息字段的编辑类别（联系信息各项）
    /// </summary>
    public enum ProjectNumberInfoEditType
    {
        /// <summary>
        /// Zero is the default of an unset field of this type, so a new field starts as None.
        /// </summary>
        None = 0,
        联系人 = 1,
        联系电话 = 2,
        传真 = 3,
        联系地址 = 4,
        邮政编码 = 5,
    }
}
