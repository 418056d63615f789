using System;
using System.Xml.Linq;

namespace FileVerification.Business
{
    /// <summary>
    /// The element filters BidderMemberManager.UpdateMembersBidToXml passes to FirstOrDefault. The
    /// group names and keys they compare against are in no file (like the hidden strings), so each
    /// filter matches no element.
    /// </summary>
    public sealed class PredicateCache
    {
        /// <summary>
        /// There is one shared instance. The filters are readonly fields, so every caller sees the
        /// same delegates for the life of the process.
        /// </summary>
        public static readonly PredicateCache Instance = new PredicateCache();

        public readonly Func<XElement, bool> AttributeValueContainsMarker02 = NoMatch;
        public readonly Func<XElement, bool> IsAttributeValue36 = NoMatch;
        public readonly Func<XElement, bool> IsAttributeValue37 = NoMatch;
        public readonly Func<XElement, bool> IsAttributeValue38 = NoMatch;
        public readonly Func<XElement, bool> IsAttributeValue39 = NoMatch;
        public readonly Func<XElement, bool> IsAttributeValue40 = NoMatch;
        public readonly Func<XElement, bool> IsAttributeValue41 = NoMatch;
        public readonly Func<XElement, bool> IsAttributeValue42 = NoMatch;
        public readonly Func<XElement, bool> IsElementMatch1 = NoMatch;
        public readonly Func<XElement, bool> IsElementMatch2 = NoMatch;
        public readonly Func<XElement, bool> IsElementMatch3 = NoMatch;
        public readonly Func<XElement, bool> IsElementMatch4 = NoMatch;
        public readonly Func<XElement, bool> IsElementMatch5 = NoMatch;
        public readonly Func<XElement, bool> IsElementMatch6 = NoMatch;
        public readonly Func<XElement, bool> IsElementMatch7 = NoMatch;
        public readonly Func<XElement, bool> IsElementMatch8 = NoMatch;
        public readonly Func<XElement, bool> IsElementMatch9 = NoMatch;
        public readonly Func<XElement, bool> IsElementMatch10 = NoMatch;
        public readonly Func<XElement, bool> IsElementMatch11 = NoMatch;
        public readonly Func<XElement, bool> IsElementMatch12 = NoMatch;
        public readonly Func<XElement, bool> IsElementMatch13 = NoMatch;
        public readonly Func<XElement, bool> IsElementMatch14 = NoMatch;
        public readonly Func<XElement, bool> IsElementMatch15 = NoMatch;

        /// <summary>
        /// This backs every filter, so FirstOrDefault with any of them returns null and callers
        /// must cope with no element found.
        /// </summary>
        private static bool NoMatch(XElement element)
        {
            return false;
        }
    }
}
