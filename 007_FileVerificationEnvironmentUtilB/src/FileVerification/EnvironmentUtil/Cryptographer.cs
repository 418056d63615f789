// Stand-in for the code check the bid program's permission, member and setting views run before they
// build (no part holds it, and nothing shows what it checks). It may be a registration-code check, so it
// always refuses, as the licence stand-ins do: those views don't open here.
using System;

namespace FileVerification.EnvironmentUtil
{
    public static class Cryptographer
    {
        public static void CheckCode()
        {
            throw new UnauthorizedAccessException("未通过注册码校验");
        }
    }
}
