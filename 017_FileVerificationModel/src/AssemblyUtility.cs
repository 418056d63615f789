namespace FileVerification.Model
{
    /// <summary>
    /// The protector's runtime hook that some models call when they are made. Nothing in the code
    /// tells what it checked or what follows from it, so it does nothing.
    /// </summary>
    internal static class AssemblyUtility
    {
        internal static void CheckAssemblyRuntimeDebug()
        {
        }
    }
}
