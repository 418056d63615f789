using System.Security;
namespace FileVerification.Model
{
    /// <summary>
    /// Members start at 1, so default(StartType), which is 0, matches neither.
    /// </summary>
    public enum StartType
    { 
      Open = 1,

      Create = 2,
      /// <summary>
      /// Members the callers use that this list did not hold; they take the next free values.
      /// </summary>
      代做项目编辑 = 3,
      编辑模式 = 4,
    }
}
