/*
 * Response envelope that HttpHelper deserializes from server JSON replies; Success stays true
 * unless the reply sets it.
 */
namespace FileVerification.Common
{
    public class ApiJsonResult
    {
        public bool Success { get; set; } = true;
        public int ErrorCode { get; set; }
        public string Msg { get; set; }
        public object Data { get; set; }
    }
}
