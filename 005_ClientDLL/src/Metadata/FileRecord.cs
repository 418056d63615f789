namespace Metadata
{
    /// <summary>
    /// The account record a UserSession carries (UserSession.GetAccount/SetAccount). Nothing in
    /// this part reads a field of it.
    /// </summary>
    internal class FileRecord
    {
    }
}
