namespace FileVerification.WPFBase.Core
{
    /// <summary>
    /// Values the table helpers share.
    /// </summary>
    public static class Constant
    {
        /// <summary>
        /// Joins the choices of a multiple-choice box, as BaseModelGrid's check combo boxes do.
        /// </summary>
        public const string MULTIPLE_CHOICE_SEPARATOR = ";";

        /// <summary>
        /// Date/time cell types, as the column types give them in lower case.
        /// </summary>
        public const string DATE_TYPE_DATE = "date";

        public const string DATE_TYPE_TIME = "time";

        public const string DATE_FORMAT2 = "yyyy-MM-dd";

        /// <summary>
        /// The BaseModelGrid property that a cell's enabled state follows.
        /// </summary>
        public const string IS_ENABLE_PARENT_CONTROL_PROPERTY = "IsEnabled";

        /// <summary>
        /// Names of the view-model actions the evaluation tables' buttons and keys call (the evaluate
        /// view models' AddRow, DeleteRow, AddChildRow and ExcuteHandle).
        /// </summary>
        public const string AddProjectSpecialized = "AddRow";

        public const string DeleteProjectSpecialized = "DeleteRow";

        public const string AddChildProjectSpecialized = "AddChildRow";

        public const string TabKeyDown = "ExcuteHandle";
    }
}
