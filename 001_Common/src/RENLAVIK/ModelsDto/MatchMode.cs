namespace RENLAVIK.ModelsDto
{
    /// <summary>
    /// 文本匹配方式
    /// </summary>
    public enum MatchMode
    {
        exact,
        contained,
        /// <summary>
        /// ExactMatch equals exact and Common equals contained; they are aliases, not separate
        /// modes.
        /// </summary>
        ExactMatch = exact,
        Common = contained,
    }
}
