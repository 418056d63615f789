namespace f6b6Gw6GcgJKmkZM1u
{
    /// <summary>
    /// Hidden-string stand-in: the obfuscator's string table that Entities/Constants.cs calls.
    /// It decodes nothing; every call returns null.
    /// </summary>
    internal static class Uk96AWbxXuZTxY1vvX
    {
        internal static string BfJoIHWb9H(int index)
        {
            return null;
        }
    }
}
