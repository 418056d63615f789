using System.Security;
namespace FileVerification.Model
{
    /// <summary>
    /// Members start at 1, so default(StartType), which is 0, matches neither.
    /// </summary>
    public enum StartType
    { 
      Open = 1,

      Create = 2
    }
}
