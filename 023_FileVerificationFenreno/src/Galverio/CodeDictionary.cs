/*
 * Pairs one code with a list of string values, both left null initially.
 */
using System.Collections.Generic;

namespace FileVerification.Fenreno.Galverio
{
    // 시트별 콤보박스 사전 값 클래스
    public class CodeDictionary
    {    
        public string code { get; set; }
        public List<string> values { get; set; }
        public CodeDictionary() { }
    }
}
