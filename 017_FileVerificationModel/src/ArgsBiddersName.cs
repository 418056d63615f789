using System.ComponentModel;

namespace FileVerification.Model
{
    /// <summary>
    /// Change-notice arguments of BiddersHonorInfo and BiddersPerformanceInfo, one per property name, made once and shared.
    /// </summary>
    internal static class ArgsBiddersName
    {
        /// <summary>
        /// Each string must equal the property name exactly, case included, because listeners read
        /// only PropertyName. The field's own casing does not matter. For example, _bidderName
        /// raises "BidderName".
        /// </summary>
        internal static readonly PropertyChangedEventArgs _bidderName = new PropertyChangedEventArgs("BidderName");
        internal static readonly PropertyChangedEventArgs _CompletionDate = new PropertyChangedEventArgs("CompletionDate");
        /// <summary>
        /// PropertyChangedEventArgs exposes only a read-only PropertyName, so one instance can be
        /// raised by any number of objects without allocating a new one each time.
        /// </summary>
        internal static readonly PropertyChangedEventArgs _ConstructionArea = new PropertyChangedEventArgs("ConstructionArea");
        internal static readonly PropertyChangedEventArgs _ContractDate = new PropertyChangedEventArgs("ContractDate");
        internal static readonly PropertyChangedEventArgs _ContractSum = new PropertyChangedEventArgs("ContractSum");
        internal static readonly PropertyChangedEventArgs _FbPerson = new PropertyChangedEventArgs("FbPerson");
        internal static readonly PropertyChangedEventArgs _HonorDate = new PropertyChangedEventArgs("HonorDate");
        internal static readonly PropertyChangedEventArgs _HonorDepartment = new PropertyChangedEventArgs("HonorDepartment");
        internal static readonly PropertyChangedEventArgs _honorName = new PropertyChangedEventArgs("HonorName");
        internal static readonly PropertyChangedEventArgs _honorProject = new PropertyChangedEventArgs("HonorProject");
        internal static readonly PropertyChangedEventArgs _IsSelected = new PropertyChangedEventArgs("IsSelected");
        internal static readonly PropertyChangedEventArgs _organizationCode = new PropertyChangedEventArgs("OrganizationCode");
        internal static readonly PropertyChangedEventArgs _performanceName = new PropertyChangedEventArgs("PerformanceName");
        internal static readonly PropertyChangedEventArgs _performanceNum = new PropertyChangedEventArgs("PerformanceNum");
        internal static readonly PropertyChangedEventArgs _performanceScale = new PropertyChangedEventArgs("PerformanceScale");
        internal static readonly PropertyChangedEventArgs _performanceType = new PropertyChangedEventArgs("PerformanceType");
        /// <summary>
        /// When a property on BiddersHonorInfo or BiddersPerformanceInfo is renamed, its string
        /// here must change too. A mismatch raises no error; bound views simply stop updating for
        /// that property.
        /// </summary>
        internal static readonly PropertyChangedEventArgs _PrjManager = new PropertyChangedEventArgs("PrjManager");
        internal static readonly PropertyChangedEventArgs _rowId = new PropertyChangedEventArgs("RowId");
        internal static readonly PropertyChangedEventArgs _Visible = new PropertyChangedEventArgs("Visible");
    }
}
