namespace FileVerification.Model
{
    /// <summary>
    /// Fixed names shared by the models and the views that show them.
    /// </summary>
    public static class ModelConstDefines
    {
        /// <summary>
        /// Column of a table's DataTable that carries each row's RowId (the table views read it as "RowId").
        /// </summary>
        public const string TabXmlColumnRowId = "RowId";
    }
}
