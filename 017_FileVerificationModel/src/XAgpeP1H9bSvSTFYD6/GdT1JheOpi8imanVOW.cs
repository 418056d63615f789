namespace XAgpeP1H9bSvSTFYD6
{
    /// <summary>
    /// Hidden-string stand-in: the obfuscator's string table that this assembly's files call.
    /// It decodes nothing; every call returns null.
    /// </summary>
    internal static class GdT1JheOpi8imanVOW
    {
        internal static string qeyiZpYrCY(int index)
        {
            return null;
        }
    }
}
