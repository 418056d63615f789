using System;
using Xunit;
using Zenrefen.AutoUpdateLib.AutoUpdate;

namespace FileVerification.Tests.AutoUpdateLib
{
    public class UpdateHelperTests
    {
        [Fact]
        public void ServerVersionIsNewerByMainVersionOrByViceVersion()
        {
            UpdateHelper.VersionCompare(new ConfigInfo { MainVersion = "0.0" });
            Version local = UpdateHelper.LocalMainVersion;

            Assert.True(UpdateHelper.VersionCompare(new ConfigInfo { MainVersion = new Version(local.Major + 1, 0).ToString() }));
            // No local vice version is set, so any vice version of the same main version is newer.
            Assert.True(UpdateHelper.VersionCompare(new ConfigInfo { MainVersion = local.ToString(), ViceVersion = 0 }));
            Assert.False(UpdateHelper.VersionCompare(new ConfigInfo { MainVersion = "0.0" }));
        }
    }
}
