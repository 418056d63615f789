using System;
using System.IO;
using FileVerification.Business.DataManager;
using Xunit;

namespace FileVerification.Tests.WPFBase
{
    /// <summary>The base-info chooser reads its list from the file shipped beside the program.</summary>
    public class BaseInfoChooserListTests
    {
        [Fact]
        public void ShippedChooserListHoldsTheListOfEachPicker()
        {
            // As BaseModelGrid's two pickers open ChooseProjectBaseInfoView, whose Init reads the list so
            // (a project without a custom template type).
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Datas", "InitChooseItems.Xml");
            foreach (string type in new[] { "當事人", "代理人" })
            {
                ConfigInfoManager.GetBaseInfoConfigData(path, "", type, out _, out var items);
                Assert.NotNull(items);
                Assert.Empty(items);
            }
        }
    }
}
