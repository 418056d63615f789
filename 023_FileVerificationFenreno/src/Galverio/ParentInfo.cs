/*
 * Mutable record pairing a guid with its parentguid, plus level, two keys and a child count.
 */
namespace FileVerification.Fenreno.Galverio
{
    public class ParentInfo
    {
        public string guid { get; set; }
        public string parentguid { get; set; }
        public int level { get; set; }
        public string SourceKey { get; set; }
        public string ExtraKey { get; set; }
        public int child { get; set; }
        public ParentInfo() { }
    }
}
