/*
 * Pairs a Name string with a Value string; both start null.
 */
namespace FileVerification.Fenreno.Model
{
    public class PropertyObject
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
