/*
 * Pairs a name with an untyped object value as one item.
 */
namespace FileVerification.Common.Messenger
{
    public class MessengerObj
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }
}
