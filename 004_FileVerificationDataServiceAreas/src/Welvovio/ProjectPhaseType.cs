namespace FileVerification.DataService.Areas.Welvovio
{
    /// <summary>
    /// 项目阶段, as DataGenerateService_Welvovio.GetProjectPhase maps it to its text.
    /// </summary>
    public enum ProjectPhaseType
    {
        Feasibility,
        OptionStudy,
        BasicDesign,
        DetailDesign,
        BasicDesignReview,
        DetailDesignReview
    }
}
