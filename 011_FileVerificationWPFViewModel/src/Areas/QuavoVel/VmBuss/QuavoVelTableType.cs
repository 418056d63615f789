namespace FileVerification.WPF.ViewModel.Areas.QuavoVel.VmBuss
{
    /// <summary>
    /// Staff tables MainVmBuss_QuavoVel looks for among the project's tables by their UseTable text
    /// (the member name, which ToDescription gives).
    /// </summary>
    public enum TableType
    {
        主要人员表,
        技术人员表
    }
}
