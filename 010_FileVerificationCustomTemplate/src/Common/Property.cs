/*
 * Holds one shared PropertyChangedEventArgs per bindable property name, so view models such as
 * WordPreviewViewModel pass a ready-made instance to OnPropertyChanged instead of allocating a new
 * one in every setter call. Each field is filled once, during type initialization, from the string
 * that Efmsq4DLxSvquIbGAw.A8YXRoA4bK returns for a fixed integer argument. That returned string,
 * not the C# field name, becomes the PropertyName that listeners see, so a binding refreshes only
 * when that text equals the bound property's name. The instances are shared by every caller, and
 * PropertyChangedEventArgs exposes PropertyName as get-only, so nothing a caller does can alter
 * what another caller raises.
 */
namespace FileVerification.CustomTemplate.Common
{
    using System.ComponentModel;
    using System.Runtime.InteropServices;

    using Ralr0uhuZ15EX1dLVX;
    /// <summary>
    /// The class is static, so it cannot be instantiated and its fields are reached only through
    /// the type name; the runtime runs the field initializers top to bottom before the first field
    /// is read.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    internal static class Property
    {
        /// <summary>
        /// This is the first initializer to run. If any A8YXRoA4bK call in this class throws, type
        /// initialization fails, and from then on every access to any field of Property throws
        /// TypeInitializationException, not just the field whose call failed.
        /// </summary>
        internal static readonly PropertyChangedEventArgs ActiveItem = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(13084));

        internal static readonly PropertyChangedEventArgs AddVisibility = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(13118));

        internal static readonly PropertyChangedEventArgs Align = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(13152));

        internal static readonly PropertyChangedEventArgs AlignList = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(13166));

        internal static readonly PropertyChangedEventArgs AllFieldNames = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(13188));

        internal static readonly PropertyChangedEventArgs AttachFileTypeList = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(13218));

        internal static readonly PropertyChangedEventArgs ButtonRowHeight = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(13258));

        internal static readonly PropertyChangedEventArgs ButtonVisibility = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(13292));

        internal static readonly PropertyChangedEventArgs ChapterList = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(13328));

        internal static readonly PropertyChangedEventArgs ColumnInfo = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(13354));

        internal static readonly PropertyChangedEventArgs ColumnList = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(13378));

        internal static readonly PropertyChangedEventArgs ContentHeight = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(13424));

        internal static readonly PropertyChangedEventArgs CurrentItem = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(13462));

        internal static readonly PropertyChangedEventArgs DataList = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(13488));

        internal static readonly PropertyChangedEventArgs DateTypeComboxContent = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(13508));

        internal static readonly PropertyChangedEventArgs DateTypeList = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(13554));

        internal static readonly PropertyChangedEventArgs DefaultValueHeight = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(13582));

        internal static readonly PropertyChangedEventArgs DisplayWaterMarkPic = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(13622));

        internal static readonly PropertyChangedEventArgs DotNumber = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(13664));

        /// <summary>
        /// DotNumber and DotNumberHeight are separate instances. Raising one does not refresh
        /// bindings on the other, so a setter that changes both values must raise both.
        /// </summary>
        internal static readonly PropertyChangedEventArgs DotNumberHeight = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(13686));

        internal static readonly PropertyChangedEventArgs FieldAndTableList = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(13720));

        internal static readonly PropertyChangedEventArgs FieldInfo = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(13758));

        internal static readonly PropertyChangedEventArgs FieldList = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(13780));

        internal static readonly PropertyChangedEventArgs FieldType = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(13802));

        /// <summary>
        /// WordPreviewViewModel.FilePath raises this instance, and only after its ordinal
        /// comparison finds a new value. Renaming this field means updating that setter, but the
        /// text listeners receive stays the same, because it comes from the A8YXRoA4bK argument.
        /// </summary>
        internal static readonly PropertyChangedEventArgs FilePath = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(13824));

        internal static readonly PropertyChangedEventArgs HeaderFooterList = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(13844));

        internal static readonly PropertyChangedEventArgs IsAllProjectInfoSelected = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(13880));

        internal static readonly PropertyChangedEventArgs IsBidLinkHeight = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(13932));

        internal static readonly PropertyChangedEventArgs IsBidTemplate = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(13966));

        internal static readonly PropertyChangedEventArgs IsCanEdit = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(13996));

        internal static readonly PropertyChangedEventArgs IsCanEditAfterSync = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(14018));

        internal static readonly PropertyChangedEventArgs IsCreateAgain = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(14058));

        internal static readonly PropertyChangedEventArgs IsDeletedField = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(14088));

        internal static readonly PropertyChangedEventArgs IsDeletedWithEmpty = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(14120));

        internal static readonly PropertyChangedEventArgs IsDisabled = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(14160));

        internal static readonly PropertyChangedEventArgs IsDisabledRowEdit = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(14184));

        internal static readonly PropertyChangedEventArgs IsEnabled = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(14222));

        internal static readonly PropertyChangedEventArgs IsHideHeader = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(14244));

        internal static readonly PropertyChangedEventArgs IsJsonLinkValueVisible = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(14272));

        internal static readonly PropertyChangedEventArgs IsLinkBid = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(14320));

        internal static readonly PropertyChangedEventArgs IsRequired = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(14342));

        internal static readonly PropertyChangedEventArgs IsSaveHistory = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(14366));

        internal static readonly PropertyChangedEventArgs IsSelectAll = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(14396));

        internal static readonly PropertyChangedEventArgs IsSplitWithNewLine = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(14422));

        /// <summary>
        /// This pairs with IsSplitWithNewLine in the same way DotNumber pairs with DotNumberHeight:
        /// each name is notified on its own, so changing one does not update bindings on the other.
        /// </summary>
        internal static readonly PropertyChangedEventArgs IsSplitWithNewLineHeight = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(14462));

        internal static readonly PropertyChangedEventArgs IsTextDefaultValue = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(14514));

        internal static readonly PropertyChangedEventArgs IsWordFieldTextDefaultValue = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(14554));

        internal static readonly PropertyChangedEventArgs LinkBidHeight = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(14612));

        internal static readonly PropertyChangedEventArgs LinkFieldName = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(14642));

        internal static readonly PropertyChangedEventArgs MenuMouseOverColor = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(14672));

        internal static readonly PropertyChangedEventArgs MenuPressedColor = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(14712));

        internal static readonly PropertyChangedEventArgs OptionDefaultValueList = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(14748));

        internal static readonly PropertyChangedEventArgs OptionTypeComboxContent = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(14796));

        internal static readonly PropertyChangedEventArgs OptionTypeList = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(14846));

        internal static readonly PropertyChangedEventArgs OptionValue = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(14878));

        /// <summary>
        /// OptionValue and OptionValueHeight are also independent notifications; a view bound to
        /// both refreshes only the one whose name is raised.
        /// </summary>
        internal static readonly PropertyChangedEventArgs OptionValueHeight = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(14904));

        internal static readonly PropertyChangedEventArgs PreviewHeight = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(14942));

        internal static readonly PropertyChangedEventArgs ProjectNumberInfo = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(14976));

        internal static readonly PropertyChangedEventArgs ProjectTypeList = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(15014));

        /// <summary>
        /// As with every field, the name this instance carries is whatever A8YXRoA4bK returns for
        /// its argument. Keep the argument with this field when moving or renaming lines, because
        /// the field name has no influence on the raised PropertyName.
        /// </summary>
        internal static readonly PropertyChangedEventArgs RefreshTable = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(1942));

        internal static readonly PropertyChangedEventArgs RemarkHeight = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(15048));

        internal static readonly PropertyChangedEventArgs RichTextFieldLinkValueList = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(15076));

        internal static readonly PropertyChangedEventArgs SearchName = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(15132));

        internal static readonly PropertyChangedEventArgs SelectHerderFooter = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(15156));

        internal static readonly PropertyChangedEventArgs SelectItem = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(15196));

        internal static readonly PropertyChangedEventArgs Selects = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(15220));

        internal static readonly PropertyChangedEventArgs SelectTemplateInfo = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(15238));

        internal static readonly PropertyChangedEventArgs SyncFieldHeight = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(15278));

        internal static readonly PropertyChangedEventArgs SyncFieldList = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(15312));

        internal static readonly PropertyChangedEventArgs SyncVisibility = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(15354));

        internal static readonly PropertyChangedEventArgs TabItems = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(15368));

        internal static readonly PropertyChangedEventArgs TableInfo = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(15388));

        internal static readonly PropertyChangedEventArgs TableList = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(15410));

        internal static readonly PropertyChangedEventArgs TemplateFileInfo = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(15432));

        internal static readonly PropertyChangedEventArgs TemplateInfo = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(15468));

        internal static readonly PropertyChangedEventArgs TemplateInfoList = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(15496));

        internal static readonly PropertyChangedEventArgs TemplateSelectedItem = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(15532));

        internal static readonly PropertyChangedEventArgs TemplateShowName = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(15576));

        internal static readonly PropertyChangedEventArgs TenderWayList = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(15612));

        /// <summary>
        /// WordPreviewViewModel.Title raises this instance. Because the same object is reused on
        /// every change, the setter allocates nothing per notification.
        /// </summary>
        internal static readonly PropertyChangedEventArgs Title = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(15642));

        internal static readonly PropertyChangedEventArgs TitleStyleList = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(15656));

        internal static readonly PropertyChangedEventArgs TypeList = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(15688));

        internal static readonly PropertyChangedEventArgs ViewModel = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(346));

        internal static readonly PropertyChangedEventArgs WindowHeight = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(15708));

        internal static readonly PropertyChangedEventArgs WindowWidth = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(15736));

        internal static readonly PropertyChangedEventArgs WordFilePath = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(15762));

        internal static readonly PropertyChangedEventArgs WordLinkOptionDefaultValueList = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(15790));

        internal static readonly PropertyChangedEventArgs WordTemplateTree = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(15854));

        /// <summary>
        /// Once this last initializer returns, every field keeps its instance for the rest of the
        /// process, since static readonly fields cannot be reassigned after the type initializer.
        /// </summary>
        internal static readonly PropertyChangedEventArgs YesNoList = new PropertyChangedEventArgs(Efmsq4DLxSvquIbGAw.A8YXRoA4bK(15890));
    }
}
