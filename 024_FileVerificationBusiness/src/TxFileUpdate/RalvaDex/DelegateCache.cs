using System;
using System.Linq;
using TXTextControl;

namespace FileVerification.Business.TxFileUpdate.RalvaDex
{
    /// <summary>
    /// Filters and keys TxFileUpdate_RalvaDex passes to LINQ. The two written out here do what
    /// their names say; the bookmark names IsExcludedTarget compares against are in no file, so it
    /// matches no bookmark.
    /// </summary>
    internal sealed class DelegateCache
    {
        public static readonly DelegateCache Instance = new DelegateCache();

        public readonly Func<DocumentTarget, bool> IsAnyNamedTarget = x => !string.IsNullOrEmpty(x.TargetName);

        public readonly Func<Aspose.Pdf.Page, int> GetPageNumberAlt = p => p.Number;

        public readonly Func<DocumentTarget, bool> IsExcludedTarget = x => false;
    }
}
