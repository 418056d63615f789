// Hidden-string stand-in: the obfuscator's string table that 008's views and region grids call.
// No string is decoded or written here: every lookup returns null.
internal static class uYEu271dlGSe4kvsVj
{
    internal static class yUp3eKFR4ukptlrqS2
    {
        /// <summary>Always null: the table's strings are not available.</summary>
        internal static string vB1ni2UUj9(int index)
        {
            return null;
        }
    }
}

// Hidden-string stand-in: the second string table, which the Kc/KcSj region grids call.
// No string is decoded or written here: every lookup returns null.
internal static class YhmKohcfDbb
{
    internal static class hc7HQyUOi3QmQw7vg9
    {
        /// <summary>Always null: the table's strings are not available.</summary>
        internal static string bTNNRpehe1(int index)
        {
            return null;
        }
    }
}
