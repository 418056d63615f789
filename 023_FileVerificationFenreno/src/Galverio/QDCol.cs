/*
 * Describes one column by name and integer position, with format, collx and required kept as
 * strings.
 */
namespace FileVerification.Fenreno.Galverio
{
    public class QDCol
    {
        public string colname { get; set; }
        public int col { get; set; }
        public string format { get; set; }
        public string collx { get; set; }
        public string required { get; set; }
        public QDCol() { }
    }
}
