// Stand-in for the SafeEngine COM control of the USB signing key (SAFEENGINECOMLib).
// No key is plugged in: opening a session fails with the "read private-key device" error
// code and every later call fails the same way, returning empty text. Only the members
// CertSign calls are here.
namespace SAFEENGINECOMLib
{
    public class SafeEngineCtlClass
    {
        // -2113667070, the code CertHelper's messages name: the device holding the private key
        // cannot be read.
        private const int NoDevice = -2113667070;

        public int ErrorCode { get; private set; }

        public int SEH_InitialSession(int privateKeyDevice, string privateKeyDevicePara, string privateKeyPassword, int privateKeyTimeout, int certChainDevice, string certChainDevicePara, string certChainPassword)
        {
            ErrorCode = NoDevice;
            return ErrorCode;
        }

        public string SEH_GetSelfCertificate(int device, string devicePara, string password)
        {
            ErrorCode = NoDevice;
            return "";
        }

        public string SEH_GetCertDetail(string certificate, int detailIndex)
        {
            ErrorCode = NoDevice;
            return "";
        }

        public string SEH_SignData(string originalData, short signMethod)
        {
            ErrorCode = NoDevice;
            return "";
        }

        public string SEH_GenRandomBytes()
        {
            ErrorCode = NoDevice;
            return "";
        }

        public string SEH_Envelope(int envelopeType, string data, string certificate)
        {
            ErrorCode = NoDevice;
            return "";
        }

        public int SEH_ClearSession()
        {
            ErrorCode = 0;
            return 0;
        }
    }
}
