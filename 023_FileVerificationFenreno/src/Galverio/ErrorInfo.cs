using System.Collections.Generic;

namespace FileVerification.Fenreno.Galverio
{
    // 문서 파일 이름 및 에러리스트 포함한 클래스
    public class ErrorInfo
    {
        public string name { get; set; }
        public List<ErrorList> errorLists { get; set; }
        /// <summary>
        /// The list starts empty, so a document with no errors has a count of zero rather than
        /// null.
        /// </summary>
        public ErrorInfo()               { errorLists = new List<ErrorList>(); }
    }
}
