/*
 * Records one error position as a row and column, with an optional message.
 */
namespace FileVerification.Fenreno.Galverio
{
    // 에러 행번호, 열번호, 에러 메시지를 포함한 클래스
    public class ErrorList
    {
        public int row { get; set; }
        public int col { get; set; }
        public string msg {get;set;}
        /// <summary>
        /// When msg is omitted it stays null, so readers must allow a missing message.
        /// </summary>
        public ErrorList(int row, int col, string msg = null)
        {
            this.row = row;
            this.col = col;
            this.msg = msg;

        }
    }
}
