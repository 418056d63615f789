// Hidden-string stand-in: the obfuscator's string table that DataGenerateService_RalvaDexNormal.GenerateFileBid.cs
// calls as IApiFactory.Api.Get(id). No string is decoded here; every call returns null.
namespace FileVerification.DataService
{
    public static class IApiFactory
    {
        public static class Api
        {
            /// <summary>Returns null: the hidden string is not available.</summary>
            public static string Get(int id) => null;
        }
    }
}
