// Stand-in for CalcLowTotal.Cmd.exe, the outside commercial-bid calculator started by BussinessBidsCheckItem
// (arguments: fhxfx -ZB=<tender file> -TB=<bid files joined by ;> -XJ=<price cap> -HT=<contract form> -SR=<secret>).
// It calculates nothing: it prints an empty JSON list of check results, i.e. no finding for any bidder.
using System;

namespace CalcLowTotal.Cmd
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            Console.Out.Write("[]");
            return 0;
        }
    }
}
