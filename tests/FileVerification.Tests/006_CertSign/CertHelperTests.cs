using CertSign;
using Xunit;

namespace FileVerification.Tests.CertSign
{
    public class CertHelperTests
    {
        [Fact]
        public void SignDataWithoutKeyReportsDeviceErrorOnly()
        {
            // With no key device attached, the result holds errMsg and nothing else.
            var dic = CertHelper.SignData("123456", "hello", 0);

            Assert.Single(dic);
            Assert.Equal("数字证书验证错误：读私钥设备错误(-2113667070)", dic["errMsg"]);
        }

        [Fact]
        public void RandomDataWithoutKeyPutsErrorUnderRandomPwd()
        {
            var dic = CertHelper.GetRandomData("123456", "cert");

            // Here the error goes under randomPwd and isSuccess is absent.
            Assert.False(dic.ContainsKey("isSuccess"));
            Assert.Equal("数字证书验证错误：读私钥设备错误(-2113667070)", dic["randomPwd"]);
        }

        [Fact]
        public void UnknownErrorCodeIsReportedAsUnknown()
        {
            // A code with no known text gives the generic message.
            Assert.Equal("数字证书验证错误，错误代码未知！", CertHelper.GetErrCode(-1));
        }
    }
}
