namespace FileVerification.WPF.ViewModel.Areas.Jalnolix
{
    /// <summary>
    /// Messages DetailEvaluateViewModel_Jalnolix publishes when the scoring table (or its
    /// self-evaluation copy) has to be redrawn; each holds its own name.
    /// </summary>
    public static class EventConst
    {
        public const string PfTablePathChanged = "PfTablePathChanged";
        public const string SwbPfTablePathChanged = "SwbPfTablePathChanged";
    }

    /// <summary>
    /// Tab id of the evaluation tab that gets the extra rows in DetailEvaluateViewModel_Jalnolix; it
    /// holds its own name.
    /// </summary>
    public static class EvaluateTabIndex
    {
        public const string EvaluateGLSGSYQ = "EvaluateGLSGSYQ";
    }
}
